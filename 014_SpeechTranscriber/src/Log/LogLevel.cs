/*
 * Orders log severity from Info at 0 up to Fatal at 4.
 */
namespace SpeechTranscriber.Log
{
    public enum LogLevel
    {
        Info = 0,

        Debug = 1,

        Warn = 2,

        Error = 3,

        Fatal = 4,
    } 
}
