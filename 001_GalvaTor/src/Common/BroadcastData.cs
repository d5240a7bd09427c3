using Newtonsoft.Json;

namespace GalvaTor.Common
{
    /// <summary>
    /// The lesson now running, as the local service broadcasts it (/getBroadcast).
    /// </summary>
    public class BroadcastData
    {
        /// <summary>
        /// 1 while a lesson runs.
        /// </summary>
        public int runing { get; set; }
        public string cache_addr { get; set; }
        public string class_id { get; set; }
        public string course_hour_publish_id { get; set; }
        public string mqtt_online_url { get; set; }
        public string subject_id { get; set; }
        public string teacher_id { get; set; }
        public string teacher_name { get; set; }
        public string chapter_name { get; set; }
        public string course_hour { get; set; }

        [JsonIgnore]
        public bool IsNotInClass
        {
            get { return runing != 1; }
        }
    }
}
