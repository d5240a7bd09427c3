namespace SpeechTranscriber
{
    /// <summary>
    /// The local message service's answer to a sent action: status 1 is success, msg the reason
    /// otherwise.
    /// </summary>
    public class MSSendCmdResponse
    {
        public int status { get; set; }

        public string msg { get; set; }
    }
}
