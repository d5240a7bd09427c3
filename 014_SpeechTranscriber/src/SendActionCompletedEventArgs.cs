using System.Windows;



namespace SpeechTranscriber { 
    /// <summary>
    /// Handler signature for completion of a send action.
    /// </summary>
    public delegate void SendActionCompletedEventHandler(object sender, SendActionCompletedEventArgs e);
}
