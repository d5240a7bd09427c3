/*
 * Reads a chapter entry's start, end, name, pid, level and optional sort from JSON; the
 * constructor does not fill Id.
 */
using Ebook.Infrastructure;
using Newtonsoft.Json.Linq;

namespace Ebook.Adapter.ToolBarEntity
{
    public class EbChapterPage : IEbChapterPage
    {
        public EbChapterPage(JToken j)
        {
            Start = j["start"].ToObject<int>();
            End = j["end"].ToObject<int>();
            Name = j["name"].ToString();
            Pid = j["pid"].ToString();
            Level = j["level"].ToObject<int>();
            // Sort is optional: an absent key gives null instead of throwing like the other keys.
            Sort = j["sort"] == null ? default(int?) : j["sort"].ToObject<int>();
        }

        public string Id { get; set; }
        public int Start { get; set; }
        public int End { get; set; }
        public string Name { get; set; }
        public string Pid { get; set; }
        public int Level { get; set; }
        public int? Sort { get; set; }
    }
}
