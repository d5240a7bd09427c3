using System.Collections.Generic;

namespace CourseTray.Utils
{
    /// <summary>
    /// Answer data the clicker receiver hands to its callback: {"AnswerKey":[{"ID":"…","Key":"…"}]}.
    /// </summary>
    public class RFIDData
    {
        public List<RFIDAnswer> AnswerKey { get; set; }
    }

    /// <summary>
    /// One clicker's keys: ID is the clicker id in upper-case hex, Key the keys pressed.
    /// </summary>
    public class RFIDAnswer
    {
        public string ID { get; set; }

        public string Key { get; set; }
    }
}
