// Stand-in for the vendor's crash and error report server: stores the body of every request
// posted to it on a loopback port, one file a report in its folder, and answers {"success":true}.
using Stubs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ReportServer
{
    public class StoringReportServer : LoopbackHttpServer
    {
        private readonly string folder;
        private int count;

        public StoringReportServer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        /// <summary>The stored reports, oldest first; each file holds the path posted to, a blank line and the body.</summary>
        public List<string> Reports
        {
            get
            {
                List<string> files = new List<string>(Directory.GetFiles(folder, "report-*.txt"));
                files.Sort(StringComparer.Ordinal);
                return files;
            }
        }

        protected override void Answer(HttpListenerContext context)
        {
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = 405;
                return;
            }
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            string file = Path.Combine(folder, "report-" + Interlocked.Increment(ref count).ToString("D6") + ".txt");
            File.WriteAllText(file + ".part", context.Request.Url.PathAndQuery + "\n\n" + body);
            File.Move(file + ".part", file);

            Reply(context.Response, "application/json", Encoding.UTF8.GetBytes("{\"success\":true}"));
        }
    }
}
