using System.Windows;

namespace CourseToolBar.Live
{
    /// <summary>
    /// Tells the teacher the live has run long; the teacher may stop it or go on.
    /// </summary>
    public partial class LiveTimeAlertWindow : Window
    {
        public bool IsClosed = false;

        private readonly HandleCenter _handleCenter;

        public LiveTimeAlertWindow(HandleCenter handleCenter)
        {
            InitializeComponent();
            _handleCenter = handleCenter;
            message.Text = "直播已进行" + LiveHandleCenter.LiveTimeAlertMinutes + "分钟，是否停止直播？";
            btnOk.Content = "停止直播";
            btnCancel.Content = "继续";
            Closed += (s, e) => IsClosed = true;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
            _handleCenter.StopLive();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
