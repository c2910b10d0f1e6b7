using System;
using System.Net;

namespace Box.Backstage.Net
{
    /// <summary>
    /// A proxy that follows the system's automatic proxy settings, with the default credentials.
    /// </summary>
    public class AutoProxy : IWebProxy
    {
        private readonly IWebProxy _systemProxy = WebRequest.GetSystemWebProxy();

        public AutoProxy()
        {
            Credentials = CredentialCache.DefaultCredentials;
        }

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination)
        {
            return _systemProxy.GetProxy(destination);
        }

        public bool IsBypassed(Uri host)
        {
            return _systemProxy.IsBypassed(host);
        }
    }
}
