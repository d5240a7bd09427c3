using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Course.Tests.CourseTray
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 for the tray's tests: it records each request (method, decoded
    /// URL, body) and answers with what the reply function gives for it: text, or bytes.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        public readonly BlockingCollection<Tuple<string, string, string>> Requests = new BlockingCollection<Tuple<string, string, string>>();
        public readonly string Prefix;
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<string, object> reply;

        public LoopbackServer(Func<string, object> reply, int port = 0)
        {
            this.reply = reply;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Prefix);
            // A fixed port the code names may still be held by another test for a moment.
            for (int i = 0; ; i++)
            {
                try { listener.Start(); break; }
                catch (HttpListenerException) when (i < 50) { Thread.Sleep(200); }
            }
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                string url = Uri.UnescapeDataString(ctx.Request.RawUrl);
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                object value = reply(url);
                byte[] answer = value as byte[] ?? System.Text.Encoding.UTF8.GetBytes((string)value ?? "");
                try { ctx.Response.OutputStream.Write(answer, 0, answer.Length); ctx.Response.Close(); } catch (Exception) { }
                Requests.Add(Tuple.Create(ctx.Request.HttpMethod, url, body));
            }
        }

        /// <summary>
        /// The next request whose URL contains the text, or null after the timeout.
        /// </summary>
        public Tuple<string, string, string> Next(string urlPart, int timeoutMs = 8000)
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            Tuple<string, string, string> request;
            while (Requests.TryTake(out request, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
            {
                if (request.Item2.Contains(urlPart))
                {
                    return request;
                }
            }
            return null;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
