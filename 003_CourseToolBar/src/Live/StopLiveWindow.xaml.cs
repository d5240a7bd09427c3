using System.Windows;
using log4net;

namespace CourseToolBar.Live
{
    /// <summary>
    /// Asks the teacher to confirm stopping the live, then leaves the room and waits: HandleCenter
    /// closes this window when the room reports it was left. A forced one only tells that the room
    /// was closed elsewhere.
    /// </summary>
    public partial class StopLiveWindow : Window
    {
        private static readonly ILog DebugLogger = LogManager.GetLogger("DebugLog");

        public bool IsClosed = false;

        private readonly LiveManager _liveManager;

        public StopLiveWindow(LiveManager liveManager, HandleCenter handleCenter, bool forced, string msg)
        {
            InitializeComponent();
            _liveManager = liveManager;
            message.Text = string.IsNullOrEmpty(msg) ? "确定要停止直播吗？" : msg;
            if (forced)
            {
                btnCancel.Visibility = Visibility.Collapsed;
                btnOk.Tag = "close";
            }
            Closed += (s, e) => IsClosed = true;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if ("close".Equals(btnOk.Tag))
            {
                Close();
                return;
            }
            DebugLogger.Debug("StopLiveWindow:stop live");
            message.Text = "正在停止直播…";
            btnOk.IsEnabled = false;
            btnCancel.IsEnabled = false;
            _liveManager.ExitRoom();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
