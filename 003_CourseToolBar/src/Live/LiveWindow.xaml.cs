using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using log4net;
using Newtonsoft.Json.Linq;

namespace CourseToolBar.Live
{
    /// <summary>
    /// The teacher's live panel while a room is open: it shows the teacher's camera, the students
    /// who ask to talk and the one talking (with that student's camera), and the room's chat.
    /// </summary>
    public partial class LiveWindow : Window
    {
        private static readonly ILog DebugLogger = LogManager.GetLogger("DebugLog");

        public bool IsClosed = false;

        private readonly LiveManager _liveManager;
        private readonly HandleCenter _handleCenter;
        private readonly ChatManager _chatManager;
        private TeacherCameraWindow _teacherWindow;
        private StudentCameraWindow _studentWindow;

        public LiveWindow(LiveManager liveManager, HandleCenter handleCenter)
        {
            InitializeComponent();
            _liveManager = liveManager;
            _handleCenter = handleCenter;
            liveTitle.Text = "直播中 房间号：" + _liveManager.RoomId;
            _chatManager = new ChatManager(handleCenter, _liveManager.RoomId.ToString(), _liveManager.UserId, handleCenter.TeacherName);
            _chatManager.OnReceived += ChatManager_OnReceived;
            _chatManager.OnStatusChanged += ChatManager_OnStatusChanged;
            _liveManager.OnUsersChanged += LiveManager_OnUsersChanged;
            Loaded += LiveWindow_Loaded;
            Closed += LiveWindow_Closed;
        }

        private void LiveWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("LiveWindow:Loaded");
            Left = SystemParameters.WorkArea.Width - Width - 85;
            Top = SystemParameters.WorkArea.Height - Height - 10;
            OpenTeacherView();
            RefreshConverseUser();
            _chatManager.Start(true);
        }

        private void LiveWindow_Closed(object sender, EventArgs e)
        {
            DebugLogger.Debug("LiveWindow:Closed");
            IsClosed = true;
            _liveManager.OnUsersChanged -= LiveManager_OnUsersChanged;
            _chatManager.Stop();
            _studentWindow?.Close();
            _teacherWindow?.Close();
        }

        public void SetTopMost()
        {
            Topmost = false;
            Topmost = true;
            _teacherWindow?.Activate();
            _studentWindow?.Activate();
        }

        private void OpenTeacherView()
        {
            if (_teacherWindow != null && !_teacherWindow.IsClosed)
            {
                return;
            }
            _teacherWindow = new TeacherCameraWindow(this, _liveManager.UserId, _liveManager);
            _teacherWindow.Show();
            btnTeacherView.IsEnabled = false;
        }

        public void TeacherViewClosed()
        {
            _teacherWindow = null;
            if (!IsClosed)
            {
                btnTeacherView.IsEnabled = true;
            }
        }

        public void StudentViewCloesed()
        {
            _studentWindow = null;
            RefreshConverseUser();
        }

        /// <summary>Shows who is talking and who asks to talk.</summary>
        public void RefreshConverseUser()
        {
            if (IsClosed)
            {
                return;
            }
            UserInfo current = _liveManager.CurrentConverseUser;
            converseUser.Text = current == null ? "无人连麦" : "连麦中：" + current.RealName;
            btnStopConverse.IsEnabled = current != null;
            btnPraise.IsEnabled = current != null;
            List<string> applies;
            lock (_liveManager.ApplyUsers)
            {
                applies = _liveManager.ApplyUsers.ToList();
            }
            applyList.ItemsSource = applies.Select(id => _liveManager.FindUser(id)).ToList();
        }

        private void LiveManager_OnUsersChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(RefreshConverseUser));
        }

        /// <summary>One student talks at a time: the one talking is stopped before the next starts.</summary>
        private void btnConverse_Click(object sender, RoutedEventArgs e)
        {
            string userId = (sender as FrameworkElement)?.Tag as string;
            DebugLogger.Debug("LiveWindow:btnConverse_Click:" + userId);
            _studentWindow?.Close();
            _liveManager.CurrentConverseUser = _liveManager.FindUser(userId);
            _studentWindow = new StudentCameraWindow(_liveManager, _handleCenter, this);
            _studentWindow.Show();
            RefreshConverseUser();
        }

        private void btnStopConverse_Click(object sender, RoutedEventArgs e)
        {
            _studentWindow?.Close();
            _studentWindow = null;
            RefreshConverseUser();
        }

        private void btnClearApply_Click(object sender, RoutedEventArgs e)
        {
            _handleCenter.SendClearConverseApply();
            _liveManager.ClearApply();
        }

        private void btnPraise_Click(object sender, RoutedEventArgs e)
        {
            UserInfo current = _liveManager.CurrentConverseUser;
            if (current != null)
            {
                _chatManager.SendPraise(PraiseType.GoodAnswer, new List<UserInfo> { current });
            }
        }

        private void btnTeacherView_Click(object sender, RoutedEventArgs e)
        {
            OpenTeacherView();
        }

        private void btnStopLive_Click(object sender, RoutedEventArgs e)
        {
            _handleCenter.StopLive();
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            string msg = chatInput.Text;
            if (string.IsNullOrWhiteSpace(msg))
            {
                return;
            }
            btnSend.IsEnabled = false;
            Task.Factory.StartNew(() =>
            {
                string errmsg;
                int result = _chatManager.SendMsg(msg, out errmsg);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    btnSend.IsEnabled = true;
                    if (result == 0)
                    {
                        chatInput.Text = "";
                    }
                    else
                    {
                        MessageBox.Show(this, string.IsNullOrEmpty(errmsg) ? "发送失败" : errmsg);
                    }
                }));
            });
        }

        /// <summary>The box follows the room's mute only when the server took the change.</summary>
        private void CB_NoSpeak_Click(object sender, RoutedEventArgs e)
        {
            bool nospeak = CB_NoSpeak.IsChecked == true;
            CB_NoSpeak.IsEnabled = false;
            Task.Factory.StartNew(() =>
            {
                string errmsg;
                bool ok = _chatManager.SetNoSpeakStatus(nospeak, out errmsg);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    CB_NoSpeak.IsEnabled = true;
                    if (!ok)
                    {
                        CB_NoSpeak.IsChecked = !nospeak;
                        MessageBox.Show(this, string.IsNullOrEmpty(errmsg) ? "禁言设置失败" : errmsg);
                    }
                }));
            });
        }

        private void ChatManager_OnStatusChanged(object sender, ChatStatusChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                chatStatus.Text = e.ChatStatus == ChatStatus.Connected ? "聊天已连接" : e.ChatStatus == ChatStatus.Connecting ? "聊天连接中" : "聊天未连接 " + e.ErrMsg;
            }));
        }

        /// <summary>A message is shown as "name: msg" when it is the chat's JSON, else as it came.</summary>
        private void ChatManager_OnReceived(object sender, ChatReceivedEventArgs e)
        {
            string text = e.Msg;
            try
            {
                JObject json = JObject.Parse(e.Msg);
                if (json["msg"] != null)
                {
                    text = json["name"] + "：" + json["msg"];
                }
            }
            catch (Exception)
            {
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                chatList.Items.Add(text);
                chatList.ScrollIntoView(text);
            }));
        }
    }
}
