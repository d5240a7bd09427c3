using System;
using Newtonsoft.Json.Linq;

namespace CourseTray.Utils
{
    /// <summary>
    /// Content of action 46 (start answering): the question and the students asked to answer.
    /// </summary>
    public class StartAnswerCmdContent
    {
        public Int64 id { get; set; }

        public int question_type { get; set; }

        public string qti_id { get; set; }

        public JObject contents { get; set; }

        /// <summary>
        /// The userids asked to answer; empty when every student answers.
        /// </summary>
        public JArray users { get; set; }
    }
}
