using System.Configuration;

namespace SpeechTranscriber
{
    /// <summary>
    /// The addresses and credentials this program uses, read from App.config's appSettings: the
    /// local message service, and the real-time speech service with the application's id, key and
    /// recognition model (dev_pid).
    /// </summary>
    public static class SpeechTranscriberSettings
    {
        public static string MiniServerUrl = ConfigurationManager.AppSettings["MiniServerUrl"];

        public static string SpeechServiceUrl = ConfigurationManager.AppSettings["SpeechServiceUrl"];

        public static string SpeechAppId = ConfigurationManager.AppSettings["SpeechAppId"];

        public static string SpeechAppKey = ConfigurationManager.AppSettings["SpeechAppKey"];

        public static string SpeechDevPid = ConfigurationManager.AppSettings["SpeechDevPid"];
    }
}
