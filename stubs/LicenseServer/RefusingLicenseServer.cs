// Stand-in for the vendor's licence server: answers every request on a loopback port with
// {"status":false}, so no key is ever accepted. It keeps the paths it was asked for.
using Stubs;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace LicenseServer
{
    public class RefusingLicenseServer : LoopbackHttpServer
    {
        private readonly List<string> requests = new List<string>();

        /// <summary>The method and path of each request received, such as "POST /register".</summary>
        public List<string> Requests
        {
            get { lock (requests) return new List<string>(requests); }
        }

        protected override void Answer(HttpListenerContext context)
        {
            context.Request.InputStream.CopyTo(Stream.Null);
            lock (requests) requests.Add(context.Request.HttpMethod + " " + context.Request.RawUrl);
            Reply(context.Response, "application/json", Encoding.UTF8.GetBytes("{\"status\":false,\"licenseKey\":null}"));
        }
    }
}
