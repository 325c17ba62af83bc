using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace OblaVik.Tests
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 that answers each path with the bytes a test gives it and
    /// keeps the requested URLs, so a test can check what the program asked for.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, byte[]> pages = new Dictionary<string, byte[]>();
        public readonly ConcurrentQueue<Uri> Requests = new ConcurrentQueue<Uri>();
        public string Address { get; }

        public LocalServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Serves <paramref name="body"/> for <paramref name="path"/> (the path without the query).</summary>
        public LocalServer Add(string path, string body) => Add(path, Encoding.UTF8.GetBytes(body));

        public LocalServer Add(string path, byte[] body)
        {
            lock (pages) pages[path] = body;
            return this;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch { return; }
                Requests.Enqueue(ctx.Request.Url);
                byte[] body;
                lock (pages) pages.TryGetValue(ctx.Request.Url.AbsolutePath, out body);
                ctx.Response.StatusCode = body == null ? 404 : 200;
                body = body ?? new byte[0];
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
