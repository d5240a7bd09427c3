/*
 * Shows an error message in a centred modal window, and confirming ends the whole process.
 * SetErrorMsg queues the text update and ShowDialog on the window's dispatcher and returns without
 * waiting.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ebook.Client.UI
{
    /// <summary>
    /// ExceptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExceptionWindow : Window
    {
        public ExceptionWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            BtnOK.Click += BtnOK_Click;
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process with code 0, not just this window.
            System.Environment.Exit(0);
        }

        public void SetErrorMsg(string errorMsg)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // An empty or null message shows "无"; otherwise the message is indented by seven
                // spaces.
                TextBlockException.Text = string.IsNullOrEmpty(errorMsg) ? "无" : "       " + errorMsg;
                this.ShowDialog();
            }));
        }
    }
}
