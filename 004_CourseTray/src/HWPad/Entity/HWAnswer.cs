using System;
using Newtonsoft.Json.Linq;

namespace CourseTray.HWPad.Entity
{
    /// <summary>
    /// A student's pad answer waiting for upload. For a subjective question Answer is the path
    /// of the handwriting PNG.
    /// </summary>
    public class HWAnswer
    {
        public string Userid { get; set; }

        public string Answer { get; set; }

        public string Timelength { get; set; }

        public TopicType Type { get; set; }

        public JObject QtiContent { get; set; }

        public Int64 CommandId { get; set; }
    }
}
