using System;
using System.Windows;
using System.Windows.Threading;

namespace SpeechTranscriber
{
    /// <summary>
    /// A tip shown in the middle of the screen for some seconds.
    /// </summary>
    public partial class PrintMessage : Window
    {
        public enum MsgType
        {
            Tip,
        }

        private PrintMessage(string text, int seconds)
        {
            InitializeComponent();
            myText.Text = text;
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(seconds) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                Close();
            };
            timer.Start();
        }

        /// <summary>
        /// Callable from any thread: the window is made on the UI thread.
        /// </summary>
        public static void Print(MsgType type, string text, int seconds)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => new PrintMessage(text, seconds).Show()));
        }
    }
}
