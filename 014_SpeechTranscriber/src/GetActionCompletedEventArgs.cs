/*
 * Declares a completion handler whose event data carries one result string, which is set in the
 * constructor and exposed as a public readonly field.
 */
using System;
using System.Windows;


namespace SpeechTranscriber {
    public delegate void GetActionCompletedEventHandler(object sender, GetActionCompletedEventArgs e);

    public class GetActionCompletedEventArgs : EventArgs
    {
        public readonly string _result;

        public GetActionCompletedEventArgs(string result)
        {
            this._result = result;
        }
    }
}
