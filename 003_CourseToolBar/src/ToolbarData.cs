using System.Collections.Generic;

namespace CourseToolBar
{
    /// <summary>
    /// A teacher's toolbar layout as saved to the server and to user\&lt;teacher&gt;\toolbar.
    /// </summary>
    public class ToolbarData
    {
        public string teacher_id { get; set; }
        public int version { get; set; }
        public List<ButtonData> data { get; set; }
    }

    public class ButtonData
    {
        public string name { get; set; }
        public string text { get; set; }
        public string category { get; set; }
        public int sort { get; set; }
    }

    /// <summary>
    /// The praise kinds the web page knows (action 15 type, PraiseWindow types 1 to 3).
    /// </summary>
    public enum PraiseType
    {
        GoodAnswer = 1,
        BeProactive = 2,
        TeamWork = 3
    }

    /// <summary>
    /// A student of the class, as getUserListByClassId lists them.
    /// </summary>
    public class UserInfo
    {
        [Newtonsoft.Json.JsonProperty("userid")]
        public string UserId { get; set; }

        [Newtonsoft.Json.JsonProperty("real_name")]
        public string RealName { get; set; }
    }
}
