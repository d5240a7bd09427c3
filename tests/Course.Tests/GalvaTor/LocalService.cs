using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Course.Tests.GalvaTor
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that answers every request with answer(path and query, body)
    /// and keeps the requests it got (unescaped "path?query", and "body" after a tab).
    /// </summary>
    internal sealed class LocalService : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<string, string> _answer;
        public readonly BlockingCollection<string> Requests = new BlockingCollection<string>();
        public string Host { get; }

        public LocalService(Func<string, string> answer)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Host = "127.0.0.1:" + port;
            _answer = answer;
            _listener.Prefixes.Add("http://" + Host + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = _listener.GetContext();
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    string request = Uri.UnescapeDataString(context.Request.Url.PathAndQuery);
                    Requests.Add(body.Length > 0 ? request + "\t" + Uri.UnescapeDataString(body) : request);
                    byte[] payload = Encoding.UTF8.GetBytes(_answer(request) ?? "");
                    context.Response.ContentLength64 = payload.Length;
                    context.Response.OutputStream.Write(payload, 0, payload.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The next request whose text contains part, waiting 5 seconds at most.
        /// </summary>
        public string Next(string part)
        {
            var deadline = DateTime.Now.AddSeconds(5);
            string request;
            while (Requests.TryTake(out request, deadline - DateTime.Now > TimeSpan.Zero ? deadline - DateTime.Now : TimeSpan.Zero))
            {
                if (request.Contains(part))
                {
                    return request;
                }
            }
            return null;
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
