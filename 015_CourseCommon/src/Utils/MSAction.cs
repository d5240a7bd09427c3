using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CourseCommon.Utils
{
    /// <summary>
    /// An action of the local message service: {"cmd_id":n,"source":n,"content":{...}}.
    /// </summary>
    public class MSAction
    {
        public enum Source
        {
            SRC_CLIENT,
        }

        public int cmd_id { get; set; }
        public int source { get; set; }
        public JObject content { get; set; }

        public MSAction()
        {
        }

        /// <summary>
        /// An empty content becomes {}. Content that is not a JSON object leaves content null
        /// rather than throwing, since senders build one in their error paths too.
        /// </summary>
        public MSAction(int cmd_id, int source, string content)
        {
            this.cmd_id = cmd_id;
            this.source = source;
            try
            {
                this.content = string.IsNullOrEmpty(content) ? new JObject() : JObject.Parse(content);
            }
            catch (JsonReaderException)
            {
                this.content = null;
            }
        }
    }
}
