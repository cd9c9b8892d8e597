// Stand-in for the vendor's licence server: answers every request on a loopback port with
// {"status":false}, so no key is ever accepted. It keeps the paths it was asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LicenseServer
{
    public class RefusingLicenseServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Thread thread;
        private readonly List<string> requests = new List<string>();

        public RefusingLicenseServer()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>The base address, ending with a slash.</summary>
        public string Url
        {
            get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; }
        }

        /// <summary>The method and path of each request received, such as "POST /register".</summary>
        public List<string> Requests
        {
            get { lock (requests) return new List<string>(requests); }
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                using (client)
                {
                    try { Answer(client.GetStream()); }
                    catch (IOException) { }
                }
            }
        }

        private void Answer(NetworkStream stream)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine();
            int length = 0;
            bool expectContinue = false;
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring(15).Trim());
                else if (line.StartsWith("Expect: 100-continue", StringComparison.OrdinalIgnoreCase))
                    expectContinue = true;
            if (expectContinue)
            {
                byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(go, 0, go.Length);
            }
            char[] body = new char[length];
            for (int read = 0; read < length; )
                read += reader.Read(body, read, length - read);
            string[] parts = requestLine.Split(' ');
            lock (requests) requests.Add(parts[0] + " " + parts[1]);

            byte[] content = Encoding.UTF8.GetBytes("{\"status\":false,\"licenseKey\":null}");
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: "
                + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
