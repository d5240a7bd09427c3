/*
 * Shows an error window whose exit button first raises OnClose for any listeners, then closes the
 * window.
 */
using System;
using System.Windows;

namespace GalvaTor.Blackboard
{
    /// <summary>
    /// ErrWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ErrWindow : Window
    {
        public ErrWindow()
        {
            InitializeComponent();
        }

        public event EventHandler OnClose;

        private void BtnExit_OnClick(object sender, RoutedEventArgs e)
        {
            // Raised before Close, so handlers run while the window is still open.
            OnClose?.Invoke(this, EventArgs.Empty);
            this.Close();
        }
    }
}
