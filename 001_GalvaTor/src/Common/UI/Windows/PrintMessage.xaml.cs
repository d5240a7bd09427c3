/*
 * A toast-like window that shows a text, centres itself on the primary screen and closes itself
 * after a set number of seconds; Print creates, fills and shows one in a single call.
 */
using System.Windows;
using System.Windows.Threading;

namespace GalvaTor.Common.UI.Windows
{
    /// <summary>
    /// PrintMessage.xaml 的交互逻辑
    /// </summary>
    public partial class PrintMessage
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        public PrintMessage(int seconds = 1)
        {
            InitializeComponent();
            _timer.Tick += _timer_Tick;
            _timer.Interval = new System.TimeSpan(0,0,0,seconds);
            Loaded += PrintMessage_Loaded;
        }

        private void PrintMessage_Loaded(object sender, RoutedEventArgs e)
        {
            // The width follows the measured text plus 60 units: text 140 wide on a 1920-wide
            // screen gives Width 200 and Left 860.
            Width = myText.ActualWidth + 60;
            Left = (SystemParameters.PrimaryScreenWidth - Width) / 2;
            Top = (SystemParameters.PrimaryScreenHeight - Height) / 2;
        }

        private void _timer_Tick(object sender, System.EventArgs e)
        {
            _timer.Stop();
            Close();
        }

        /// <summary>
        /// Hides Window.Show; a call made through a Window reference runs the base Show and starts
        /// no timer.
        /// </summary>
        public new void Show()
        {
            Visibility = Visibility.Visible;
            _timer.Start();
        }
        public static void Print(string messageBoxText,int seconds = 1)
        {
            PrintMessage message = new PrintMessage(seconds);
            message.myText.Text = messageBoxText;
            message.Show();
        }
    }
}
