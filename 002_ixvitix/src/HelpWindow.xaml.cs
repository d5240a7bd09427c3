/*
 * Modal help dialog that shows one of two help panels: ShowDialog(status) stores the status, shows
 * the matching grid, collapses the other, then blocks in the base ShowDialog.
 */
using System.Windows;
using System.Windows.Input;

namespace ixvitix
{
    /// <summary>
    /// HelpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HelpWindow : Window
    {
        public enum HelpStatus
        {
            Nginx,
            PrintService
        }

        public HelpStatus Status { get; private set; }

        public HelpWindow()
        {
            InitializeComponent();
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void GridWindow_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the left button anywhere on the grid drags the whole window.
            DragMove();
        }

        public void ShowDialog(HelpStatus status)
        {
            Status = status;

            GridNginx.Visibility =
                Status == HelpStatus.Nginx ? Visibility.Visible : Visibility.Collapsed;
            GridPrintService.Visibility =
                Status == HelpStatus.PrintService ? Visibility.Visible : Visibility.Collapsed;

            ShowDialog();
        }
    }
}
