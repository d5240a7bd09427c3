using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using SpeechTranscriber.Common.Entity;
using SpeechTranscriber.Common.Enums;
using SpeechTranscriber.Enums;
using SpeechTranscriber.Log;

namespace SpeechTranscriber.SpeechTrans
{
    /// <summary>
    /// Client of the real-time speech service over a WebSocket. StartWork connects and sends the
    /// START frame with the application's credentials; the 16 kHz 16-bit mono PCM goes out as
    /// binary frames, and the owner ends the session with {"type": "FINISH"}. Each reply is a
    /// BDSpeechTransData: MID_TEXT is the sentence so far, FIN_TEXT the final sentence, HEARTBEAT
    /// nothing. An error that needs a restart is reported as TransError, a connection lost while
    /// working as FatalError.
    /// </summary>
    public class BDSpeechTrans
    {
        private const int ConnectTimeoutMs = 5000;
        private const int SendTimeoutMs = 3000;

        private readonly Action<MessageType, string> _onMessage;
        private readonly Action<SpeechDataType, string> _addData;
        // Guards the socket: sends from the audio thread and the owner's end frame never overlap.
        private readonly object _socketLock = new object();
        private ClientWebSocket _webSocket;
        private volatile bool _isWorking;
        // Set once the end frame is sent: the service then closes the connection, which is no loss.
        private volatile bool _isFinishing;

        /// <summary>
        /// Takes the owner's OnMessageCallback and AddDataToQueue.
        /// </summary>
        public BDSpeechTrans(Action<MessageType, string> onMessage, Action<SpeechDataType, string> addData)
        {
            _onMessage = onMessage;
            _addData = addData;
        }

        public bool IsWorking => _isWorking;

        public void StartWork()
        {
            SpeechTranscriberLog.Instance.Debug("BDSpeechTrans::StartWork");
            ClientWebSocket webSocket = new ClientWebSocket();
            try
            {
                Uri uri = new Uri(SpeechTranscriberSettings.SpeechServiceUrl + "?sn=" + Guid.NewGuid());
                if (!webSocket.ConnectAsync(uri, CancellationToken.None).Wait(ConnectTimeoutMs))
                {
                    throw new TimeoutException("connect to " + uri + " timed out");
                }
                long.TryParse(SpeechTranscriberSettings.SpeechAppId, out long appId);
                int.TryParse(SpeechTranscriberSettings.SpeechDevPid, out int devPid);
                string start = JsonConvert.SerializeObject(new
                {
                    type = "START",
                    data = new
                    {
                        appid = appId,
                        appkey = SpeechTranscriberSettings.SpeechAppKey,
                        dev_pid = devPid,
                        cuid = Environment.MachineName,
                        format = "pcm",
                        sample = 16000
                    }
                });
                webSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(start)), WebSocketMessageType.Text, true, CancellationToken.None).Wait(SendTimeoutMs);
                lock (_socketLock)
                {
                    _webSocket = webSocket;
                    _isFinishing = false;
                    _isWorking = true;
                }
                new Thread(() => ReceiveLoop(webSocket)) { Name = "BDSpeechTransReceive", IsBackground = true }.Start();
            }
            catch (Exception ex)
            {
                SpeechTranscriberLog.Instance.Error("BDSpeechTrans::StartWork failed", ex);
                webSocket.Abort();
                _onMessage(MessageType.StartWorkFailed, ex.Message);
            }
        }

        public void StopWork()
        {
            SpeechTranscriberLog.Instance.Debug("BDSpeechTrans::StopWork");
            ClientWebSocket webSocket;
            lock (_socketLock)
            {
                _isWorking = false;
                webSocket = _webSocket;
                _webSocket = null;
            }
            // Aborting ends the receive loop, which then reports nothing.
            webSocket?.Abort();
            webSocket?.Dispose();
        }

        public void SendData(byte[] data, int length)
        {
            Send(new ArraySegment<byte>(data, 0, length), WebSocketMessageType.Binary);
        }

        /// <summary>
        /// The owner's only text frame is the end frame.
        /// </summary>
        public void SendData(string text)
        {
            _isFinishing = true;
            Send(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text);
        }

        private void Send(ArraySegment<byte> frame, WebSocketMessageType messageType)
        {
            lock (_socketLock)
            {
                // Audio captured while the service is not working is dropped.
                if (!_isWorking)
                {
                    return;
                }
                try
                {
                    _webSocket.SendAsync(frame, messageType, true, CancellationToken.None).Wait(SendTimeoutMs);
                }
                catch (Exception ex)
                {
                    SpeechTranscriberLog.Instance.Error("BDSpeechTrans::Send failed", ex);
                }
            }
        }

        private void ReceiveLoop(ClientWebSocket webSocket)
        {
            byte[] buffer = new byte[8192];
            MemoryStream message = new MemoryStream();
            try
            {
                while (webSocket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult result = webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }
                    string reply = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    if (!HandleReply(reply))
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                SpeechTranscriberLog.Instance.Debug("BDSpeechTrans::ReceiveLoop ended: " + ex.Message);
            }
            bool isLost;
            lock (_socketLock)
            {
                isLost = _isWorking && webSocket == _webSocket && !_isFinishing;
                if (webSocket == _webSocket)
                {
                    _isWorking = false;
                }
            }
            if (isLost)
            {
                _onMessage(MessageType.FatalError, "connection closed");
            }
        }

        /// <summary>
        /// Hands one reply to the owner; false when the service asked for a restart, which ends
        /// this session.
        /// </summary>
        private bool HandleReply(string reply)
        {
            SpeechTranscriberLog.Instance.Debug("BDSpeechTrans::HandleReply " + reply);
            BDSpeechTransData data;
            try
            {
                data = JsonConvert.DeserializeObject<BDSpeechTransData>(reply);
            }
            catch (JsonException ex)
            {
                SpeechTranscriberLog.Instance.Error("BDSpeechTrans::HandleReply parse failed", ex);
                return true;
            }
            if (data == null)
            {
                return true;
            }
            if (data.IsNeedRestart())
            {
                _isWorking = false;
                _onMessage(MessageType.TransError, data.err_no + " " + data.err_msg);
                return false;
            }
            switch (data.GetDataType())
            {
                case BDSpeechTransDataType.MidText:
                    _addData(SpeechDataType.SentenceTempResult, data.result);
                    break;
                case BDSpeechTransDataType.FinText:
                    // A sentence that ended without a result (an error the session outlives)
                    // only clears the partial text.
                    if (data.IsOK())
                    {
                        _addData(SpeechDataType.SentenceEnd, data.result);
                    }
                    else
                    {
                        _addData(SpeechDataType.SentenceStart, "");
                    }
                    break;
            }
            return true;
        }
    }
}
