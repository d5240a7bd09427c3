using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Course.Tests.CourseCommon
{
    /// <summary>
    /// A one-connection HTTP server on 127.0.0.1: answers with the given status and body, or,
    /// with a null body, reads the request and never answers.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public string RequestLine { get; private set; }
        public string Url => "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/";

        public LoopbackServer(string status, string body)
        {
            _listener.Start();
            new Thread(() =>
            {
                try
                {
                    using (TcpClient client = _listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        byte[] buffer = new byte[8192];
                        int n = stream.Read(buffer, 0, buffer.Length);
                        RequestLine = Encoding.ASCII.GetString(buffer, 0, n).Split('\r')[0];
                        if (body == null)
                        {
                            stream.Read(buffer, 0, buffer.Length);
                            return;
                        }
                        byte[] payload = Encoding.UTF8.GetBytes(body);
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + payload.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(payload, 0, payload.Length);
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
