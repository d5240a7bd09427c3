/*
 * Declares a completion handler whose event data carries a source URL, result text, an error flag
 * and error text. The constructor sets these in that order, and each is then readable as a public
 * readonly field.
 */
using System;
using System.Windows;



namespace SpeechTranscriber { 
    public delegate void SendActionCompletedEventHandler(object sender, SendActionCompletedEventArgs e);

    public class SendActionCompletedEventArgs : EventArgs
    {
        public readonly string src_url;
        public readonly string result;
        public readonly bool error;
        public readonly string erro_str;

        public SendActionCompletedEventArgs(string src, string res, bool e, string e_str)
        {
            this.src_url = src;
            this.result = res;
            this.error = e;
            this.erro_str = e_str;
        }
    }
}
