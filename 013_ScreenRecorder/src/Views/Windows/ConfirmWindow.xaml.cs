/*
 * Shows a prompt with confirm and cancel buttons and reports the user's choice. The constructor
 * stores the text and button type, then subscribes to Loaded so the button layout is set once the
 * window loads. The click handlers set DialogResult to true or false.
 */
using System.Windows;

namespace ScreenRecorder.Views.Windows
{
    /// <summary>
    /// ConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmWindow : Window
    {
        private string _content;
        private MessageBoxButton _buttonType;

        public ConfirmWindow(string content, MessageBoxButton button)
        {
            InitializeComponent();

            this._content = content;
            this._buttonType = button;
            this.Loaded += ConfirmWindow_Loaded;
        }

        private void ConfirmWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Only MessageBoxButton.OK falls through to the next statement; every other value
            // returns early, so the cancel button stays visible.
            switch (_buttonType)
            {
                case MessageBoxButton.OK:
                    break;
                case MessageBoxButton.OKCancel:
                    return;
                case MessageBoxButton.YesNoCancel:
                    return;
                case MessageBoxButton.YesNo:
                    return;
                default:
                    return;
            }
            btnCancel.Visibility = Visibility.Collapsed;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // When the window was opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return false.
            this.DialogResult = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tbPrompt.Text = _content;
        }
    }
}
