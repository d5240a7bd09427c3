namespace SpeechTranscriber
{
    /// <summary>
    /// One item of the caption queue: a stage of a recognised sentence and its text.
    /// </summary>
    public class SpeechData
    {
        public SpeechData(Enums.SpeechDataType type, string speech)
        {
            Type = type;
            Speech = speech;
        }

        public Enums.SpeechDataType Type { get; }

        public string Speech { get; }
    }
}
