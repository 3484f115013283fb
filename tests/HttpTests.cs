using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    // A loopback HTTP server for the tests: serves Files by path (GET, HEAD, "Range: bytes=N-"), 404
    // otherwise, and keeps each request as "METHOD /path" with its body.
    sealed class WebServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly List<string> Requests = new List<string>();
        public readonly List<byte[]> Bodies = new List<byte[]>();
        public readonly string Url;

        public WebServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Count(string request) { lock (Requests) return Requests.FindAll(r => r == request).Count; }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); } catch (Exception) { return; }
                var body = new MemoryStream();
                c.Request.InputStream.CopyTo(body);
                var path = c.Request.Url.AbsolutePath;
                lock (Requests) { Requests.Add(c.Request.HttpMethod + " " + path); Bodies.Add(body.ToArray()); }
                byte[] data;
                lock (Files) Files.TryGetValue(path, out data);
                if (data == null) c.Response.StatusCode = 404;
                else
                {
                    long from = 0;
                    var range = c.Request.Headers["Range"];
                    if (range != null && long.TryParse(range.Substring(6).TrimEnd('-'), out from)) c.Response.StatusCode = 206;
                    c.Response.ContentLength64 = data.Length - from;
                    if (c.Request.HttpMethod != "HEAD") c.Response.OutputStream.Write(data, (int)from, (int)(data.Length - from));
                }
                try { c.Response.Close(); } catch (Exception) { }
            }
        }

        public void Dispose() { listener.Close(); }
    }
}
