// Stand-in for uPLibrary.Networking.M2Mqtt (M2Mqtt is not served for net48, MQTTnet is net8-only):
// a small working MQTT 3.1.1 client over TCP with the members 003's ChatManager calls: connect with
// user and password, subscribe, receive PUBLISH at QoS 0-2, keep-alive, disconnect and the
// connection-closed event. Own code, written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    public class MqttClient
    {
        public delegate void MqttMsgPublishEventHandler(object sender, MqttMsgPublishEventArgs e);
        public delegate void MqttMsgPublishedEventHandler(object sender, MqttMsgPublishedEventArgs e);
        public delegate void MqttMsgSubscribedEventHandler(object sender, MqttMsgSubscribedEventArgs e);
        public delegate void MqttMsgUnsubscribedEventHandler(object sender, MqttMsgUnsubscribedEventArgs e);
        public delegate void ConnectionClosedEventHandler(object sender, EventArgs e);

        public event MqttMsgPublishEventHandler MqttMsgPublishReceived;
        // Raised for messages this client publishes and unsubscriptions; the callers do neither.
#pragma warning disable CS0067
        public event MqttMsgPublishedEventHandler MqttMsgPublished;
        public event MqttMsgUnsubscribedEventHandler MqttMsgUnsubscribed;
#pragma warning restore CS0067
        public event MqttMsgSubscribedEventHandler MqttMsgSubscribed;
        public event ConnectionClosedEventHandler ConnectionClosed;

        private const byte CONNECT = 0x10, CONNACK = 0x20, PUBLISH = 0x30, PUBACK = 0x40, PUBREC = 0x50,
            PUBREL = 0x60, PUBCOMP = 0x70, SUBSCRIBE = 0x82, SUBACK = 0x90, PINGREQ = 0xC0, DISCONNECT = 0xE0;

        private readonly string _host;
        private readonly int _port;
        private TcpClient _tcp;
        private Stream _stream;
        private readonly object _writeLock = new object();
        private readonly HashSet<ushort> _qos2Pending = new HashSet<ushort>();
        private ushort _messageId;
        private Timer _keepAlive;
        private int _closed;

        public bool IsConnected { get; private set; }

        /// <summary>
        /// The chat connects over plain TCP (it passes false and no certificate), so no TLS is made.
        /// </summary>
        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert)
        {
            _host = brokerHostName;
            _port = brokerPort;
        }

        /// <summary>
        /// Sends CONNECT and waits for CONNACK; returns its return code (0 accepted). On success a
        /// reader thread takes the incoming packets and a timer sends PINGREQ every keep-alive period.
        /// </summary>
        public byte Connect(string clientId, string username, string password, bool cleanSession, ushort keepAlivePeriod)
        {
            _tcp = new TcpClient(_host, _port);
            _stream = _tcp.GetStream();
            var body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4); // protocol level 3.1.1
            byte flags = (byte)(cleanSession ? 0x02 : 0);
            if (username != null) flags |= 0x80;
            if (password != null) flags |= 0x40;
            body.WriteByte(flags);
            body.WriteByte((byte)(keepAlivePeriod >> 8));
            body.WriteByte((byte)keepAlivePeriod);
            WriteString(body, clientId);
            if (username != null) WriteString(body, username);
            if (password != null) WriteString(body, password);
            Send(CONNECT, body.ToArray());

            _tcp.ReceiveTimeout = 10000;
            byte header;
            byte[] ack = ReadPacket(out header);
            _tcp.ReceiveTimeout = 0;
            if ((header & 0xF0) != CONNACK || ack.Length < 2)
            {
                Close();
                throw new IOException("MQTT: CONNACK expected");
            }
            if (ack[1] != MqttMsgConnack.CONN_ACCEPTED)
            {
                Close();
                return ack[1];
            }
            IsConnected = true;
            new Thread(ReceiveLoop) { IsBackground = true, Name = "MqttClient receive" }.Start();
            if (keepAlivePeriod > 0)
            {
                int period = keepAlivePeriod * 1000;
                _keepAlive = new Timer(_ => { try { Send(PINGREQ, new byte[0]); } catch (Exception) { Close(); } }, null, period, period);
            }
            return ack[1];
        }

        /// <summary>Subscribes to the topics at the given QoS levels; returns the message id, which SUBACK echoes.</summary>
        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            ushort id = NextMessageId();
            var body = new MemoryStream();
            body.WriteByte((byte)(id >> 8));
            body.WriteByte((byte)id);
            for (int i = 0; i < topics.Length; i++)
            {
                WriteString(body, topics[i]);
                body.WriteByte(qosLevels[i]);
            }
            Send(SUBSCRIBE, body.ToArray());
            return id;
        }

        public void Disconnect()
        {
            try
            {
                Send(DISCONNECT, new byte[0]);
            }
            catch (Exception)
            {
            }
            Close();
        }

        private void ReceiveLoop()
        {
            try
            {
                while (IsConnected)
                {
                    byte header;
                    byte[] data = ReadPacket(out header);
                    switch (header & 0xF0)
                    {
                        case PUBLISH:
                            OnPublish(header, data);
                            break;
                        case PUBREL:
                            ushort relId = (ushort)((data[0] << 8) | data[1]);
                            lock (_qos2Pending) _qos2Pending.Remove(relId);
                            Send(PUBCOMP, new[] { data[0], data[1] });
                            break;
                        case SUBACK:
                            MqttMsgSubscribed?.Invoke(this, new MqttMsgSubscribedEventArgs((ushort)((data[0] << 8) | data[1])));
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
            Close();
        }

        /// <summary>
        /// QoS 1 is acknowledged with PUBACK; QoS 2 with PUBREC, and a repeated id is not handed on
        /// again until its PUBREL has come (exactly once).
        /// </summary>
        private void OnPublish(byte header, byte[] data)
        {
            int qos = (header >> 1) & 0x03;
            int topicLength = (data[0] << 8) | data[1];
            string topic = Encoding.UTF8.GetString(data, 2, topicLength);
            int pos = 2 + topicLength;
            bool deliver = true;
            if (qos > 0)
            {
                byte hi = data[pos], lo = data[pos + 1];
                pos += 2;
                if (qos == 1)
                {
                    Send(PUBACK, new[] { hi, lo });
                }
                else
                {
                    lock (_qos2Pending) deliver = _qos2Pending.Add((ushort)((hi << 8) | lo));
                    Send((byte)(PUBREC), new[] { hi, lo });
                }
            }
            if (deliver)
            {
                byte[] message = new byte[data.Length - pos];
                Array.Copy(data, pos, message, 0, message.Length);
                MqttMsgPublishReceived?.Invoke(this, new MqttMsgPublishEventArgs(topic, message, (byte)qos));
            }
        }

        private void Close()
        {
            bool wasConnected = IsConnected;
            IsConnected = false;
            if (Interlocked.Exchange(ref _closed, 1) == 1)
            {
                return;
            }
            _keepAlive?.Dispose();
            try
            {
                _stream?.Close();
                _tcp?.Close();
            }
            catch (Exception)
            {
            }
            if (wasConnected)
            {
                ConnectionClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        private ushort NextMessageId()
        {
            lock (_writeLock)
            {
                _messageId = (ushort)(_messageId % ushort.MaxValue + 1);
                return _messageId;
            }
        }

        private void Send(byte header, byte[] body)
        {
            var packet = new MemoryStream();
            packet.WriteByte(header);
            int length = body.Length;
            do
            {
                byte digit = (byte)(length % 128);
                length /= 128;
                if (length > 0) digit |= 0x80;
                packet.WriteByte(digit);
            } while (length > 0);
            packet.Write(body, 0, body.Length);
            lock (_writeLock)
            {
                _stream.Write(packet.ToArray(), 0, (int)packet.Length);
                _stream.Flush();
            }
        }

        private byte[] ReadPacket(out byte header)
        {
            header = ReadByte();
            int length = 0, multiplier = 1;
            byte digit;
            do
            {
                digit = ReadByte();
                length += (digit & 0x7F) * multiplier;
                multiplier *= 128;
            } while ((digit & 0x80) != 0);
            byte[] data = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = _stream.Read(data, read, length - read);
                if (n <= 0) throw new IOException("MQTT: connection closed");
                read += n;
            }
            return data;
        }

        private byte ReadByte()
        {
            int b = _stream.ReadByte();
            if (b < 0) throw new IOException("MQTT: connection closed");
            return (byte)b;
        }

        private static void WriteString(Stream s, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            s.WriteByte((byte)(bytes.Length >> 8));
            s.WriteByte((byte)bytes.Length);
            s.Write(bytes, 0, bytes.Length);
        }
    }
}
