using System.Collections.Generic;

namespace SpeechTranscriber.Common.Entity
{
    /// <summary>
    /// The sentence part of an XF result: type "0" is a final sentence, rt holds its words.
    /// </summary>
    public class Sentence
    {
        public string type { get; set; }

        public List<RtItem> rt { get; set; }
    }
}
