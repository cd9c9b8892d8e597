// Stand-in for the vendor's crash and error report server: stores the body of every request
// posted to it on a loopback port, one file a report in its folder, and answers {"success":true}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ReportServer
{
    public class StoringReportServer : IDisposable
    {
        private readonly string folder;
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        private int count;

        public StoringReportServer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>The base address, ending with a slash.</summary>
        public string Url { get; private set; }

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

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception) { context.Response.StatusCode = 500; }
                finally { context.Response.Close(); }
            }
        }

        private void Answer(HttpListenerContext context)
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

            byte[] content = Encoding.UTF8.GetBytes("{\"success\":true}");
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
