using System.Windows;


namespace SpeechTranscriber {
    /// <summary>
    /// Handler signature for completion of a get action.
    /// </summary>
    public delegate void GetActionCompletedEventHandler(object sender, GetActionCompletedEventArgs e);
}
