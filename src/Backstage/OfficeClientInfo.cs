using System;
using System.Reflection;
using Word = Microsoft.Office.Interop.Word;
using Log = Box.GlobalLibrary.Logging;
using Net = Box.Backstage.Net;
using Box.Word.AddIn;

namespace Box.Backstage
{
    /// <summary>
    /// Client details sent to the file-sharing service: an automatic proxy and a user agent naming
    /// the add-in, host and OS.
    /// </summary>
    class OfficeClientInfo : Box.FileSharing.Providers.V2.V2ClientInfo
    {
        /// <summary>
        /// instantiates the Box Client with latest HttpProxy values
        /// </summary>
        public OfficeClientInfo(string clientId, string clientSecret)
            : base(clientId, clientSecret)
        {
            var version = Globals.ThisAddIn.Application.Version;

            // client MUST set the value of 'Proxy'  -OR-  set HttpProxy to null ...
            // the default setting is that no proxy is used (not even the system level proxy)
            Proxy = new Net.AutoProxy();

            UserAgent = string.Format("Box for Office/{0} (Word {1});Windows/{2};{3}", AssemblyVersion, version,
                Environment.OSVersion.Version, Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE", EnvironmentVariableTarget.Machine));
            Log.LogDebug("UserAgent: {0}", UserAgent);
        }

        private static string AssemblyVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
    }
}
