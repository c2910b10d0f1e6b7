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
            var app = Globals.ThisAddIn.Application.Version;
                string application;
                application = "Word";

            // client MUST set the value of 'Proxy'  -OR-  set HttpProxy to null ...
            // the default setting is that no proxy is used (not even the system level proxy)
            Proxy = new Net.AutoProxy();

            UserAgent = string.Format("Box for Office/{0} ({1} {2});Windows/{3};{4}", AssemblyVersion, application, app,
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
