/*
 * Models one recognition result that JSON deserialisation fills, mapping the short keys cn and st
 * to readable property names. GetSentenceList flattens the nested rt, ws and cw lists into a
 * single word list, and IsSentanceEnd reads the sentence type from the same container.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SpeechTranscriber.Common.Entity
{
    public class XFSpeechData
    {
        public int seg_id { get; set; }

        [JsonProperty("cn")]
        public ResultContainer Container { get; set; }

        public string ls { get; set; }

        public bool IsSentanceEnd()
        {
            // A null Container or SentenceInfo throws here; type text "0" counts as a sentence
            // end.
            return Container.SentenceInfo.type == "0";
        }

        public List<CwItem> GetSentenceList()
        {
            List<CwItem> sentence = new List<CwItem>();
            // A missing rt list yields an empty list; otherwise words keep their rt-then-ws order,
            // and a null ws or cw list throws.
            if (Container.SentenceInfo.rt == null) return sentence;
            foreach (var rt in Container.SentenceInfo.rt)
            {
                foreach (var ws in rt.ws)
                {
                    sentence.AddRange(ws.cw);
                }
            }
            return sentence;
        }
    }

    public class WsItem
    {
        public List<CwItem> cw { get; set; }
        public int wb { get; set; }
        public int we { get; set; }
    }

    public class RtItem
    {
        public List<WsItem> ws { get; set; }
    }

    public class ResultContainer
    {
        [JsonProperty("st")]
        public Sentence SentenceInfo { get; set; }
    }
}
