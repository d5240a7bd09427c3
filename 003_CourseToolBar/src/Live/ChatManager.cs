/*
 * Keeps a room's chat connection alive and carries its messages and mute state. Start runs a
 * background loop that reads the chat host from app settings and fetches MQTT broker details over
 * HTTP. It can also clear the room's mute flag first, then connects and subscribes to the room
 * topic, retrying every two seconds until it connects or Stop is called. Incoming MQTT messages go
 * out through OnReceived, and status changes go out through OnStatusChanged. Sending chat and
 * changing mute state go through HTTP endpoints instead. When the broker connection closes, the
 * close handler restarts the loop unless Stop was called.
 */
using CourseCommon.Utils;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace CourseToolBar.Live
{
    /// <summary>
    /// Events are raised from the background connect task or from MQTT client callbacks, so
    /// handlers may run on a thread other than the one that called Start.
    /// </summary>
    public class ChatManager : IDisposable
    {
        public event EventHandler<ChatReceivedEventArgs> OnReceived;
        public event EventHandler<ChatStatusChangedEventArgs> OnStatusChanged;

        /// <summary>
        /// Holds the value last written by the connect loop or the connection-closed handler, so it
        /// can move from Connected to Disconnected to Connecting with no call from the owner.
        /// </summary>
        public ChatStatus Status
        {
            get
            {
                return this._status;
            }
        }
        /// <summary>
        /// 禁言状态
        /// </summary>
        public bool NoSpeak { get; set; }

        /// <summary>
        /// Error code the send endpoint returns when the room is muted; SendMsg compares against it
        /// to decide the new NoSpeak value.
        /// </summary>
        public const int ERRCODE_NOSPEAK = 1501;

        private string _roomId;
        private string _userId;
        private string _userName;
        private HandleCenter _handleCenter;
        private MqttClient _mqttClient;
        private ChatStatus _status;
        private ChatServerInfo _serverInfo;
        /// <summary>
        /// Default API base; every connect attempt replaces it with the chat_host app setting when
        /// that setting is non-empty, and every HTTP call below builds its URL from it.
        /// </summary>
        private string _chatHost = "https://chat-api.norrenix.com";
        /// <summary>
        /// Read by the connect loop at the top of each pass and by the connection-closed handler;
        /// Stop sets it to end retries and to block reconnects.
        /// </summary>
        private bool _stop;
        public ChatManager(HandleCenter handlecenter, string roomid, string userid, string username)
        {
            this._handleCenter = handlecenter;
            this._roomId = roomid;
            this._userId = userid;
            this._userName = username;
            this._status = ChatStatus.None;
            this._stop = false;
            NoSpeak = false;

            DebugLogger.Debug("ChatManager:roomid:" + roomid + " userid:" + userid + " username:" + username);
        }

        public void Dispose()
        {
            this.Stop();
        }

        /// <summary>
        /// Returns at once; the work runs on a new task. Pass first as true to reset the room's
        /// mute flag to off before the first connect. Listeners see Connecting here and again at
        /// the start of each pass.
        /// </summary>
        public void Start(bool first=false)
        {
            DebugLogger.Debug("ChatManager:Start");
            this._stop = false;
            this._status = ChatStatus.Connecting;
            if (OnStatusChanged != null)
            {
                OnStatusChanged(this, new ChatStatusChangedEventArgs(this._status));
            }
            DebugLogger.Debug("ChatManager:Connecting");
            // Each pass has three failure points (server info, mute reset, broker connect). Any
            // failure reports Error with a message, sleeps 2000 ms and starts the pass again. Only
            // a successful Connect leaves the loop.
            Task.Factory.StartNew(() =>
            {
                while (!_stop)
                {
                    this._status = ChatStatus.Connecting;
                    if (OnStatusChanged != null)
                    {
                        OnStatusChanged(this, new ChatStatusChangedEventArgs(this._status));
                    }
                    DebugLogger.Debug("ChatManager:Connecting");
                    try
                    {
                        // Re-read on every pass, so a changed setting takes effect on the next
                        // retry; a failed read is logged and the previous host is kept.
                        string _configChatHost = ConfigurationManager.AppSettings["chat_host"];
                        if (!string.IsNullOrEmpty(_configChatHost))
                        {
                            _chatHost = _configChatHost;
                        }
                    }
                    catch (Exception ex)
                    {
                        ChatManager.DebugLogger.Error("ChatManager:Get ChatHost Error:" + ex);
                        ChatManager.DebugLogger.Error("ChatManager:Get ChatHost Error:" + ex);
                    }
                    
                    // Stored in a field because Connect reads the broker host, port and
                    // credentials from it rather than taking them as arguments.
                    this._serverInfo = this.GetServerInfo();
                    if (this._serverInfo == null)
                    {
                        this._status = ChatStatus.Error;
                        if (OnStatusChanged != null)
                        {
                            OnStatusChanged(this, new ChatStatusChangedEventArgs(this._status, "服务器信息获取失败"));
                        }                      
                        DebugLogger.Debug("ChatManager:GetServerInfo Error");
                        System.Threading.Thread.Sleep(2000);
                    }
                    else
                    {
                        string errmsg;
                        // With first false the mute call is skipped by short-circuit evaluation;
                        // with first true, the mute reset is retried on every pass until it
                        // succeeds, and only then is a broker connect tried.
                        if(first && !this.SetNoSpeakStatus(false,out errmsg))
                        {
                            this._status = ChatStatus.Error;
                            if (OnStatusChanged != null)
                            {
                                OnStatusChanged(this, new ChatStatusChangedEventArgs(this._status, "禁言状态设置失败"));
                            }                         
                            DebugLogger.Debug("ChatManager:SetNoSpeakStatus Error:"+errmsg);
                            System.Threading.Thread.Sleep(2000);
                        }
                        else
                        {
                            if (this.Connect())
                            {
                                this._status = ChatStatus.Connected;
                                if (OnStatusChanged != null)
                                {
                                    OnStatusChanged(this, new ChatStatusChangedEventArgs(this._status));
                                }                              
                                DebugLogger.Debug("ChatManager:Connected");
                                // Leaves the loop with the MQTT client connected; later drops are
                                // handled by Client_ConnectionClosed, which calls Start again.
                                break;
                            }
                            else
                            {
                                this._status = ChatStatus.Error;
                                if (OnStatusChanged != null)
                                {
                                    OnStatusChanged(this, new ChatStatusChangedEventArgs(this._status, "服务器连接失败"));
                                }                            
                                DebugLogger.Debug("ChatManager:Connected Error");
                                System.Threading.Thread.Sleep(2000);
                            }
                        }                                             
                    }
                }
            });
        }
        /// <summary>
        /// Setting the flag first means a connect loop in progress exits at its next check. The
        /// client is disconnected and cleared only when it reports connected; otherwise the
        /// reference stays in place.
        /// </summary>
        public void Stop()
        {
            this._stop = true;
            if (_mqttClient != null && _mqttClient.IsConnected)
            {
                _mqttClient.Disconnect();
                _mqttClient = null;
            }
        }
        /// <summary>
        /// Any result other than ERRCODE_NOSPEAK clears NoSpeak, including 0 for success, other
        /// server codes and -1 for a network or parse failure.
        /// </summary>
        public int SendMsg(string msg, out string errmsg)
        {
            errmsg = "";
            int result= this.Send(msg, out errmsg);
            if (result == ChatManager.ERRCODE_NOSPEAK)
            {
                this.NoSpeak = true;
                return result;
            }
            NoSpeak = false;
            return result;
        }
        /// <summary>
        /// Calls the update endpoint with forbidVoiceStatus 1 or 0. On success it broadcasts the
        /// matching action to the class through the mini-server link. It returns false without
        /// calling out when the room id, HandleCenter or its MiniServerCommManager is missing.
        /// </summary>
        public bool SetNoSpeakStatus(bool nospeak,out string errmsg, bool noCmd=false)
        {
            errmsg = "";
            DebugLogger.Debug("ChatManager:SetNoSpeakStatus");
            if(string.IsNullOrEmpty(this._roomId))
            {
                DebugLogger.Debug(string.Format("ChatManager:SetNoSpeakStatus---_roomId is null"));
                return false;
            }
            if(this._handleCenter==null)
            {
                DebugLogger.Debug(string.Format("ChatManager:SetNoSpeakStatus---_hanldeCenter is null"));
                return false;
            }
            if(this._handleCenter.MiniServerCommManager==null)
            {
                DebugLogger.Debug(string.Format("ChatManager:SetNoSpeakStatus---_hanldeCenter.MiniServerCommManager is null"));
                return false;
            }

            string url = _chatHost + string.Format("/api/chat/room/updateForbidVoiceStatus?roomId={0}&forbidVoiceStatus={1}", this._roomId, nospeak ? 1 : 0);
            // Runs at most four attempts, and only an exception leads to another one; a reply that
            // parses but is not Ok returns false at once with the server's errmsg.
            for(int i = 0; i <= 3; i++)
            {
                try
                {
                    DebugLogger.Debug(string.Format("ChatManager:SetNoSpeakStatus---url:{0}", url));
                    string response = HttpHelper.GetResponseString(url, 3 * 1000);
                    
                    DebugLogger.Debug(string.Format("ChatManager:SetNoSpeakStatus---response:{0}", response));
                    ChatApiResponse result = JsonConvert.DeserializeObject<ChatApiResponse>(response);
                    if (!result.Ok())
                    {
                        errmsg = result.errmsg;
                        DebugLogger.Debug(string.Format("ChatManager:SetNoSpeakStatus---接口返回错误 errmsg:{0}", result.errmsg));
                        return false;
                    }

                    //发送禁言状态变更命令
                    JObject json = new JObject();
                    // Command sent to clients: actionId picks FLAG_NOSPEAK or FLAG_NOSPEAK_NOT,
                    // content is empty, and an empty userId with target "class" addresses the
                    // whole class rather than one user.
                    json.Add("params", new JObject() { { "actionId", nospeak ? (int)HandleCenter.ActionFlag.FLAG_NOSPEAK : (int)HandleCenter.ActionFlag.FLAG_NOSPEAK_NOT }, { "content", "" } });
                    json.Add("target", "class");
                    json.Add("userId", "");
                    string cmd = JsonConvert.SerializeObject(json);
                    DebugLogger.Debug("ChatManager:SetNoSpeakStatus:cmd content:" + cmd);
                    // Runs only after the server accepted the change, so clients are never told of
                    // a mute state the server rejected.
                    this._handleCenter.MiniServerCommManager.sendAction((int)HandleCenter.TaskFlag.TASK_A2Z, cmd, 1);
                    return true;
                }
                catch (Exception ex)
                {
                    ChatManager.DebugLogger.Error("ChatManager:SetNoSpeakStatus Error:" + ex);
                    ChatManager.DebugLogger.Error("ChatManager:SetNoSpeakStatus Error:" + ex);
                }
            }
            return false;
        }

        /// <summary>
        /// 获取禁言状态
        /// </summary>
        /// <returns>禁言状态，1：已开启，0：未开启，-1：出错</returns>
        public int GetNoSpeekStatus()
        {
            DebugLogger.Debug("ChatManager:GetNoSpeekStatus");
            if (string.IsNullOrEmpty(this._roomId))
            {
                DebugLogger.Debug(string.Format("ChatManager:GetNoSpeekStatus---_roomId is null"));
                return -1;
            }

            string url = _chatHost + string.Format("/api/chat/getRoomInfo?roomId={0}", this._roomId);
            for (int i = 0; i <= 3; i++)
            {
                try
                {
                    DebugLogger.Debug(string.Format("ChatManager:GetNoSpeekStatus---url:{0}", url));
                    string response = HttpHelper.GetResponseString(url, 3 * 1000);

                    DebugLogger.Debug(string.Format("ChatManager:GetNoSpeekStatus---response:{0}", response));
                    ChatApiResponse result = JsonConvert.DeserializeObject<ChatApiResponse>(response);
                    if (!result.Ok())
                    {
                        DebugLogger.Debug(string.Format("ChatManager:GetNoSpeekStatus---接口返回错误 errmsg:{0}", result.errmsg));
                        return -1;
                    }
                    if (result.data == null)
                    {
                        return -1;
                    }

                    // A missing field gives null through the ?. operator, which never equals On,
                    // so a reply without forbidVoiceStatus counts as Off rather than as an error.
                    if (result.data["forbidVoiceStatus"]?.ToObject<int>() == (int)_NoSpeekStatus.On)
                    {
                        NoSpeak = true;
                        return (int)_NoSpeekStatus.On;
                    }
                    else
                    {
                        NoSpeak = false;
                        return (int)_NoSpeekStatus.Off;                        
                    }
                }
                catch (Exception ex)
                {
                    ChatManager.DebugLogger.Error("ChatManager:GetNoSpeekStatus Error:" + ex);
                    ChatManager.DebugLogger.Error("ChatManager:GetNoSpeekStatus Error:" + ex);
                }
            }
            return -1;
        }

        /// <summary>
        /// Passes through to HandleCenter; nothing is sent and no error is reported when
        /// HandleCenter is null.
        /// </summary>
        public void SendPraise(PraiseType type, List<UserInfo> users)
        {
            DebugLogger.Debug(string.Format("ChatManager:SendPraise:{0}", type));
            if (this._handleCenter != null)
            {
                this._handleCenter.SendPraise(type, users);
            }

        }

        #region 方法实现
        /// <summary>
        /// Returns the broker details, or null on an error reply, missing data or four failed
        /// attempts. A null response or unparseable JSON throws inside the try and uses up one
        /// attempt.
        /// </summary>
        private ChatServerInfo GetServerInfo()
        {
            DebugLogger.Debug("ChatManager:GetServerInfo");
            string url = _chatHost + "/api/chat/getMqttServerInfo";
            for(int i = 0; i <= 3; i++)
            {
                try
                {
                    DebugLogger.Debug(string.Format("ChatManager:GetServerInfo---url:{0}", url));
                    string response = HttpHelper.GetResponseString(url, 3 * 1000);
                    DebugLogger.Debug(string.Format("ChatManager:GetServerInfo---response:{0}", response));
                    ChatApiResponse result = JsonConvert.DeserializeObject<ChatApiResponse>(response);
                    if (!result.Ok())
                    {
                        DebugLogger.Debug(string.Format("ChatManager:GetServerInfo---接口返回错误 errmsg:{0}", result.errmsg));
                        return null;
                    }
                    if (result.data == null)
                    {
                        return null;
                    }

                    // Maps the data object onto ChatServerInfo by property name; fields it lacks
                    // stay at their defaults, which Connect then rejects as an empty host or a
                    // port of zero or less.
                    return result.data.ToObject<ChatServerInfo>();
                }
                catch (Exception ex)
                {
                    ChatManager.DebugLogger.Error("ChatManager:GetServerInfo Error:" + ex);
                    ChatManager.DebugLogger.Error("ChatManager:GetServerInfo Error:" + ex);
                }
            }
            return null;
        }
        /// <summary>
        /// Needs _serverInfo from GetServerInfo, plus a user id and room id. Any connected client
        /// is dropped before a new one is built, and all five handlers are wired before Connect so
        /// no callback is missed. Returns true only when the broker accepts and the subscribe call
        /// has been made.
        /// </summary>
        private bool Connect()
        {
            DebugLogger.Debug("ChatManager:Connect");
            if (this._serverInfo == null)
            {
                DebugLogger.Debug("ChatManager:Connect: _serverInfo is null return false");
                return false;
            }
            if(string.IsNullOrEmpty(this._userId)||string.IsNullOrEmpty(this._roomId))
            {
                DebugLogger.Debug("ChatManager:Connect: _userId or _roomId is null return false");
                return false;
            }
            string host = "";
            int port = 0;
            try
            {
                host = this._serverInfo.GetHost();
                port = this._serverInfo.GetHostPort();
                if(string.IsNullOrEmpty(host)||port<=0)
                {
                    return false;
                }

                // A client that exists but is not connected is simply replaced, and its handlers
                // stay attached to the old instance.
                if (this._mqttClient != null && this._mqttClient.IsConnected)
                {
                    this._mqttClient.Disconnect();
                    this._mqttClient = null;
                }
                this._mqttClient = new MqttClient(host, port, false, null);
                this._mqttClient.MqttMsgPublishReceived += new MqttClient.MqttMsgPublishEventHandler(this.Client_MqttMsgPublishReceived);
                this._mqttClient.ConnectionClosed += new MqttClient.ConnectionClosedEventHandler(this.Client_ConnectionClosed);
                this._mqttClient.MqttMsgPublished += new MqttClient.MqttMsgPublishedEventHandler(this.Client_MqttMsgPublished);
                this._mqttClient.MqttMsgSubscribed += new MqttClient.MqttMsgSubscribedEventHandler(this.Client_MqttMsgSubscribed);
                this._mqttClient.MqttMsgUnsubscribed += new MqttClient.MqttMsgUnsubscribedEventHandler(this.Client_MqttMsgUnsubscribed);

                // A random suffix makes each connection's id unique, so a reconnect does not reuse
                // the id of a session the broker may still hold. For user id 42 this gives "t42_"
                // plus the first four hex characters of a new GUID, such as "t42_3f2a".
                string clientId = "t" + this._userId + "_" + Guid.NewGuid().ToString().Substring(0, 4);
                DebugLogger.Debug("ChatManager:Connect:clientId:" + clientId + ",Username:" + this._serverInfo.Username);
                // Arguments after the credentials ask for a clean session and a keep-alive period
                // of 5 seconds.
                byte connectResult = this._mqttClient.Connect(clientId, this._serverInfo.Username, this._serverInfo.Password,true, 5);
                DebugLogger.Debug(string.Format("ChatManager:Connect:result:{0}", connectResult));
                if (connectResult == MqttMsgConnack.CONN_ACCEPTED)
                {
                    // One topic per room, "chat_" plus the room id, at QoS 2 so each chat message
                    // is delivered exactly once.
                    this._mqttClient.Subscribe(new string[] { "chat_" + this._roomId }, new byte[] { MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE });
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ChatManager.DebugLogger.Error("ChatManager:Connect Error:" + ex);
                ChatManager.DebugLogger.Error("ChatManager:Connect Error:" + ex);
                return false;
            }
            
        }
        private void Client_MqttMsgUnsubscribed(object sender, MqttMsgUnsubscribedEventArgs e)
        {
            DebugLogger.Debug(string.Format("ChatManager:Client_MqttMsgUnsubscribed:{0}", e.MessageId));
        }
        private void Client_MqttMsgSubscribed(object sender, MqttMsgSubscribedEventArgs e)
        {
            DebugLogger.Debug(string.Format("ChatManager:Client_MqttMsgSubscribed:{0}", e.MessageId));
        }
        private void Client_MqttMsgPublished(object sender, MqttMsgPublishedEventArgs e)
        {
            DebugLogger.Debug(string.Format("ChatManager:Client_MqttMsgPublished:{0},{1}", e.IsPublished, e.MessageId));
        }
        /// <summary>
        /// Raised by the MQTT client when the link drops. After reporting Disconnected it restarts
        /// the full connect loop, including a fresh server-info fetch, unless Stop has set the
        /// flag.
        /// </summary>
        private void Client_ConnectionClosed(object sender, EventArgs e)
        {
            DebugLogger.Debug("ChatManager:Client_ConnectionClosed");
            // Cleared first so Stop and Connect do not try to disconnect a client that is already
            // closed.
            this._mqttClient = null;

            //聊天链接断开,重连并更新异常状态
            this._status = ChatStatus.Disconnected;
            if (OnStatusChanged != null)
            {
                OnStatusChanged(this, new ChatStatusChangedEventArgs(this._status));
            }
            if (!_stop)
            {
                // first is false, so a reconnect never resets the room's mute flag.
                this.Start(false);
            }
        }
        /// <summary>
        /// The payload is decoded as UTF-8 and passed on as raw text; any JSON inside is left for
        /// OnReceived handlers to parse.
        /// </summary>
        private void Client_MqttMsgPublishReceived(object sender, MqttMsgPublishEventArgs e)
        {
            string message = Encoding.UTF8.GetString(e.Message);
            DebugLogger.Debug("ChatManager:Client_MqttMsgPublishReceived:" + message);          
            if (OnReceived != null)
            {
                OnReceived(this, new ChatReceivedEventArgs(message));
            }
        }

        /// <summary>
        /// Posts the message as JSON to the send endpoint. Returns 0 on success, the server's
        /// errcode when the reply is not Ok, or -1 when the call or parse throws. Unlike the GET
        /// helpers there is a single attempt.
        /// </summary>
        private int Send(string msg,out string errmsg)
        {
            DebugLogger.Debug(string.Format("ChatManager:Send:{0}", msg));
            errmsg = "";
            try
            {
                // Decodes a percent-escaped name, for example "Li%20Ming" becomes "Li Ming". The
                // result is stored back in the field, so every later send starts from the decoded
                // value. A decode failure leaves the name unchanged.
                this._userName = Uri.UnescapeDataString(this._userName);
            }
            catch(Exception)
            {
            }
            
            JObject json = new JObject();
            json.Add("userId", this._userId);
            json.Add("name", this._userName);
            json.Add("role", 1);

            json.Add("roomId", this._roomId);
            json.Add("msg", msg);
            // Local machine time with no time-zone offset, in the form "2024-05-01 14:03:09".
            json.Add("sendTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            string body = JsonConvert.SerializeObject(json);
            DebugLogger.Debug(string.Format("ChatManager:Send---param:{0}", body));
            string url = _chatHost + "/api/chat/sendMsg";
            try
            {
                DebugLogger.Debug(string.Format("ChatManager:Send---url:{0}", url));
                string response = HttpUtil.SendPost(url, body, "application/json", 3 * 1000);
                DebugLogger.Debug(string.Format("ChatManager:Send---response:{0}", response));
                ChatApiResponse result = JsonConvert.DeserializeObject<ChatApiResponse>(response);
                if (!result.Ok())
                {
                    errmsg = result.errmsg;
                    DebugLogger.Debug(string.Format("ChatManager:Send---接口返回错误 errmsg:{0}", result.errmsg));
                    // ERRCODE_NOSPEAK reaches SendMsg through this path, with errmsg set to the
                    // server's text.
                    return result.errcode;
                }

                return 0;
            }
            catch (Exception ex)
            {
                ChatManager.DebugLogger.Error("ChatManager:Send Error:" + ex);
                ChatManager.DebugLogger.Error("ChatManager:Send Error:" + ex);
            }

            return -1;
        }

        #endregion

        #region 日志
        /// <summary>
        /// Both loggers are static, so every ChatManager instance writes to the same named log4net
        /// loggers.
        /// </summary>
        private static readonly ILog DebugLogger = LogManager.GetLogger("DebugLog");
        private static readonly ILog ErrorLogger = LogManager.GetLogger("ErrorLog");
        #endregion
    }

    /// <summary>
    /// ErrMsg defaults to an empty string; the connect loop fills it only for Error transitions.
    /// </summary>
    public class ChatStatusChangedEventArgs : EventArgs
    {
        public readonly ChatStatus ChatStatus;
        public readonly string ErrMsg;
        public ChatStatusChangedEventArgs(ChatStatus chatStatus,string errMsg="")
        {
            this.ChatStatus = chatStatus;
            this.ErrMsg = errMsg;
        }
    }
    /// <summary>
    /// Carries one received MQTT payload as text, exactly as decoded from UTF-8.
    /// </summary>
    public class ChatReceivedEventArgs : EventArgs
    {
        public readonly string Msg;
        public ChatReceivedEventArgs(string msg)
        {
            this.Msg = msg;
        }
    }
}
