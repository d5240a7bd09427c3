using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Course.Tests.CourseToolBar
{
    /// <summary>An HTTP server on 127.0.0.1 that records each request and answers with the given function.</summary>
    internal sealed class LoopbackServer : IDisposable
    {
        public readonly string Url;
        public readonly BlockingCollection<(HttpListenerRequest Request, string Body)> Requests = new BlockingCollection<(HttpListenerRequest, string)>();
        private readonly HttpListener _listener = new HttpListener();

        public LoopbackServer(Func<HttpListenerRequest, string> answer)
        {
            Url = "http://127.0.0.1:" + FreePort() + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    try
                    {
                        var context = _listener.GetContext();
                        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        Requests.Add((context.Request, body));
                        byte[] bytes = Encoding.UTF8.GetBytes(answer(context.Request) ?? "");
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public (HttpListenerRequest Request, string Body) Next()
        {
            Assert.True(Requests.TryTake(out var r, 5000), "no request came");
            return r;
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
