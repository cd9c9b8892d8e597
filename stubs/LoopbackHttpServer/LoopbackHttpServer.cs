// The HTTP server loop the stand-in servers share: serves a free loopback port on a background thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Stubs
{
    public abstract class LoopbackHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <param name="path">What Url adds to the base address, which the server serves as a whole.</param>
        protected LoopbackHttpServer(string path = "")
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            Url = root + path;
            listener.Prefixes.Add(root);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The base address, ending with a slash, with the path given at construction.</summary>
        public string Url { get; private set; }

        /// <summary>Answers one request; an exception makes the answer a 500.</summary>
        protected abstract void Answer(HttpListenerContext context);

        protected static void Reply(HttpListenerResponse response, string contentType, byte[] content)
        {
            response.ContentType = contentType;
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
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

        public void Dispose()
        {
            listener.Close();
        }
    }
}
