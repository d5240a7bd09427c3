/*
 * Marks an update as sentence start, interim result or sentence end.
 */
namespace SpeechTranscriber.Enums
{
    public enum SpeechDataType
    {
        SentenceStart=1,

        SentenceTempResult=2,

        SentenceEnd=3,
    }
}
