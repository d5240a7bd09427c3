namespace SpeechTranscriber.Common.Entity
{
    /// <summary>
    /// One word candidate of an XF result: w is the word.
    /// </summary>
    public class CwItem
    {
        public string w { get; set; }
    }
}
