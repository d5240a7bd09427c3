using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace Course.Tests.SpeechTranscriber
{
    /// <summary>
    /// A loopback WebSocket server for one connection (Mono's HttpListener cannot accept
    /// WebSockets): the handshake, masked client frames in, plain server frames out.
    /// </summary>
    public sealed class FakeSpeechService : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private TcpClient _client;
        private Stream _stream;

        public FakeSpeechService()
        {
            _listener.Start();
        }

        public string Url => "ws://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/realtime_asr";

        public string Accept()
        {
            _client = _listener.AcceptTcpClient();
            _stream = _client.GetStream();
            _stream.ReadTimeout = 5000;
            var request = new StringBuilder();
            while (!request.ToString().EndsWith("\r\n\r\n"))
            {
                request.Append((char)ReadByte());
            }
            string key = null;
            foreach (string line in request.ToString().Split('\n'))
            {
                if (line.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase))
                {
                    key = line.Substring(18).Trim();
                }
            }
            string accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            Write(Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n"));
            return request.ToString().Split('\n')[0];
        }

        /// <summary>
        /// One whole frame: opcode 1 text, 2 binary, 8 close.
        /// </summary>
        public byte[] ReadFrame(out int opcode)
        {
            opcode = ReadByte() & 0x0F;
            int b1 = ReadByte();
            long length = b1 & 0x7F;
            int extra = length == 126 ? 2 : length == 127 ? 8 : 0;
            if (extra > 0)
            {
                length = 0;
                for (int i = 0; i < extra; i++)
                {
                    length = (length << 8) | (byte)ReadByte();
                }
            }
            byte[] mask = ReadBytes((b1 & 0x80) != 0 ? 4 : 0);
            byte[] payload = ReadBytes((int)length);
            for (int i = 0; i < payload.Length && mask.Length == 4; i++)
            {
                payload[i] ^= mask[i % 4];
            }
            return payload;
        }

        public string ReadText()
        {
            byte[] payload = ReadFrame(out int opcode);
            return opcode == 1 ? Encoding.UTF8.GetString(payload) : "opcode " + opcode;
        }

        public void SendText(string text)
        {
            byte[] payload = Encoding.UTF8.GetBytes(text);
            Write(payload.Length < 126 ? new byte[] { 0x81, (byte)payload.Length } : new byte[] { 0x81, 126, (byte)(payload.Length >> 8), (byte)payload.Length });
            Write(payload);
        }

        public void SendClose()
        {
            Write(new byte[] { 0x88, 0 });
        }

        public void Dispose()
        {
            _client?.Close();
            _listener.Stop();
        }

        private int ReadByte()
        {
            int b = _stream.ReadByte();
            if (b < 0)
            {
                throw new EndOfStreamException();
            }
            return b;
        }

        private byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                bytes[i] = (byte)ReadByte();
            }
            return bytes;
        }

        private void Write(byte[] bytes)
        {
            _stream.Write(bytes, 0, bytes.Length);
        }
    }
}
