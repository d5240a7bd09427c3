using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Course.Tests
{
    /// <summary>
    /// An HTTP server on 127.0.0.1, on a free port or on the one the code names: it records each
    /// request (with its decoded URL and its body) and answers with what the reply function gives
    /// for that URL: text, bytes, or a status code with no body.
    /// </summary>
    internal sealed class LoopbackHttpServer : IDisposable
    {
        public readonly BlockingCollection<(HttpListenerRequest Request, string Url, string Body)> Requests = new BlockingCollection<(HttpListenerRequest, string, string)>();
        public readonly string Host;
        public readonly string Prefix;
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<string, object> _reply;

        public LoopbackHttpServer(Func<string, object> reply, int port = 0)
        {
            _reply = reply;
            Host = "127.0.0.1:" + (port == 0 ? FreePort() : port);
            Prefix = "http://" + Host + "/";
            _listener.Prefixes.Add(Prefix);
            // A fixed port the code names may still be held by another test for a moment.
            for (int i = 0; ; i++)
            {
                try { _listener.Start(); break; }
                catch (HttpListenerException) when (i < 50) { Thread.Sleep(200); }
            }
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); } catch (Exception) { return; }
                string url = Uri.UnescapeDataString(context.Request.RawUrl);
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Requests.Add((context.Request, url, body));
                object value = _reply(url);
                byte[] answer = value as byte[] ?? Encoding.UTF8.GetBytes(value as string ?? "");
                try
                {
                    if (value is HttpStatusCode status) context.Response.StatusCode = (int)status;
                    context.Response.ContentLength64 = answer.Length;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The next request whose URL contains the text, or none (a null Request) after the timeout.
        /// </summary>
        public (HttpListenerRequest Request, string Url, string Body) Next(string urlPart = "", int timeoutMs = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (Requests.TryTake(out var request, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
            {
                if (request.Url.Contains(urlPart))
                {
                    return request;
                }
            }
            return default;
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
