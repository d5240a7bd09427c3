using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CourseToolBar.Utils
{
    /// <summary>
    /// The local service's answer to a sent action: status 1 is success.
    /// </summary>
    public class MSSendCmdResponse
    {
        public int status { get; set; }
        public string msg { get; set; }
    }

    /// <summary>Action 45: 1 play, 2 previous, 3 next, 4 stop.</summary>
    public class CMDContentPPTControl
    {
        public int action { get; set; }
    }

    /// <summary>Actions 12 and 17: praise type 1 to 3 and the number of students or groups.</summary>
    public class CMDContentPlayPraise
    {
        public int type { get; set; }
        public int num { get; set; }
    }

    /// <summary>Action 18: the air-app tool to open.</summary>
    public class CMDContentStartAirApp
    {
        public int type { get; set; }
    }

    /// <summary>Action 39: where a student's screen stream comes from.</summary>
    public class CMDContentStartStudentScreenSync
    {
        public string ip { get; set; }
        public string port { get; set; }
        public string sps { get; set; }
        public string username { get; set; }
    }

    /// <summary>Action 69: show_btn 0 hides the course-setting button.</summary>
    public class CMDContentCourseSetting
    {
        public int show_btn { get; set; }
    }

    /// <summary>The user-auth answer for the subtitle right.</summary>
    public class CMDContentSpeechTrans
    {
        public SpeechTransRecordset recordset { get; set; }

        public class SpeechTransRecordset
        {
            public AuthItem CL_SUBTITLE { get; set; }
        }

        public class AuthItem
        {
            public int enable { get; set; }
        }
    }

    /// <summary>The user-auth question: which of the named rights the user holds.</summary>
    public class UserAuthCondition<TUser, TItems>
    {
        public TUser user_id { get; set; }
        public TItems items { get; set; }

        public UserAuthCondition(TUser userId, TItems items)
        {
            this.user_id = userId;
            this.items = items;
        }
    }

    /// <summary>Action 201 from a student: params.actionId 1 asks to talk, 5 withdraws.</summary>
    public class LiveCmdContent
    {
        [JsonProperty("params")]
        public LiveCmdParams Params { get; set; }

        public class LiveCmdParams
        {
            [JsonProperty("actionId")]
            public int ActionId { get; set; }

            [JsonProperty("content")]
            public JObject Content { get; set; }
        }
    }
}
