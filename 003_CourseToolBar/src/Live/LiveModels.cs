using System;
using ManageLiteAV;
using Newtonsoft.Json.Linq;

namespace CourseToolBar.Live
{
    public class LiveEnterRoomEventArgs : EventArgs
    {
        /// <summary>Greater than or equal to 0: entered (time taken in ms); below 0: the error code.</summary>
        public int EnterResult { get; set; }
    }

    public class LiveExitRoomEventArgs : EventArgs
    {
        public int ExitReason { get; set; }
    }

    public class LiveErrorEventArgs : EventArgs
    {
        public string ErrMsg { get; set; }
    }

    public class SendStopConverseArg : EventArgs
    {
        public string UserId { get; set; }
    }

    public class SpeedTestArgs : EventArgs
    {
        public TRTCSpeedTestResult CurrentResult { get; set; }
        public uint FinishedCount { get; set; }
        public uint TotalCount { get; set; }
    }

    /// <summary>room/create's recordset; uint.MaxValue marks a missing number.</summary>
    public class CreateLiveRoomData
    {
        public uint app_id { get; set; } = uint.MaxValue;
        public uint id { get; set; } = uint.MaxValue;
        public string usersig { get; set; }
        public string live_src { get; set; }
    }

    /// <summary>getLiveAuthStatus's recordset: live_auth_status 0 is not opened, class_net_type 1 is not a 4G lesson.</summary>
    public class LiveAuthStatus
    {
        public int live_auth_status { get; set; }
        public int class_net_type { get; set; }
    }

    public enum ChatStatus
    {
        None,
        Connecting,
        Connected,
        Disconnected,
        Error
    }

    /// <summary>A room's mute state as the chat API gives it: 1 on, 0 off.</summary>
    public enum _NoSpeekStatus
    {
        Off = 0,
        On = 1
    }

    /// <summary>
    /// getMqttServerInfo's data: the broker as a URL (tcp://host:port) and its user and password.
    /// </summary>
    public class ChatServerInfo
    {
        public string Url { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public string GetHost()
        {
            return string.IsNullOrEmpty(Url) ? null : new Uri(Url).Host;
        }

        /// <summary>The URL's port, or MQTT's 1883 when it names none.</summary>
        public int GetHostPort()
        {
            if (string.IsNullOrEmpty(Url))
            {
                return 0;
            }
            int port = new Uri(Url).Port;
            return port > 0 ? port : 1883;
        }
    }

    /// <summary>The chat API's answer: errcode 0 is success.</summary>
    public class ChatApiResponse
    {
        public int errcode { get; set; }
        public string errmsg { get; set; }
        public JObject data { get; set; }

        public bool Ok()
        {
            return errcode == 0;
        }
    }
}
