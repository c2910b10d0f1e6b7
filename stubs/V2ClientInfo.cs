// Stand-in for the file-sharing service's client library (its client details), which no
// registry serves: it keeps what the add-in hands it.
using System.Net;

namespace Box.FileSharing.Providers.V2
{
    public class V2ClientInfo
    {
        public V2ClientInfo(string clientId, string clientSecret)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public string ClientId { get; private set; }
        public string ClientSecret { get; private set; }
        public IWebProxy Proxy { get; set; }
        public string UserAgent { get; set; }
    }
}
