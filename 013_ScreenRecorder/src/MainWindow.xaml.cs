using CourseCommon.Utils;
using Newtonsoft.Json;
using ScreenRecorder.Log;
using ScreenRecorder.Model;
using ScreenRecorder.Views.Windows;
using System;
using System.ComponentModel;
using System.Windows;

namespace ScreenRecorder
{
    /// <summary>
    /// The recorder's window. The toolbar starts the program with the lesson's name
    /// ("&lt;chapter&gt;-&lt;hour&gt;") as its one argument. Recording of the primary screen starts
    /// once the window has loaded and ends with 结束录课 (after a confirm) or with action 81 that
    /// the toolbar sends to target 19 (the toolbar kills the process a second later).
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The toolbar's request to stop recording.
        /// </summary>
        private const int CMD_STOP_RECORD = 81;

        private readonly string _courseName = "";
        private int _handle = -1;
        private bool _isRecording;
        private bool _isPaused;
        private bool _isMicrophoneOn = true;

        /// <summary>
        /// Set when the toolbar asks to stop, so closing does not ask the user.
        /// </summary>
        private bool _isStopRequested;

        /// <summary>
        /// Kept in a field for as long as the SDK can call back, so the GC does not reclaim it.
        /// </summary>
        private ScreenRecorderSDK.RecordMessageCallBack _recordMessageCallBack;

        private MiniServerCommManager _miniServerCommManager;

        public MainWindow()
        {
            InitializeComponent();
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
            {
                _courseName = args[1];
            }
            tbCourseName.Text = _courseName;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _miniServerCommManager = new MiniServerCommManager();
            _miniServerCommManager.OnGetActionCompleted += MiniServerCommManager_OnGetActionCompleted;
            _miniServerCommManager.startGetAction();
            StartRecord();
        }

        /// <summary>
        /// Init, message callback, a new task, then the task starts on the whole primary screen
        /// (in pixels) with the microphone on. video_quality and audio_type are left at the
        /// SDK's 0. A failed step is shown and closes the program.
        /// </summary>
        private void StartRecord()
        {
            _recordMessageCallBack = OnRecordMessage;
            if (!ScreenRecorderHelper.Init() || !ScreenRecorderHelper.SetRecordMessageCallBack(_recordMessageCallBack))
            {
                ShowErrorAndClose("录课初始化失败");
                return;
            }
            _handle = ScreenRecorderHelper.CreateScreenRecorder();
            if (_handle < 0)
            {
                ShowErrorAndClose("创建录课失败");
                return;
            }
            System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            ScreenRecorderSDK.RecordParams param = new ScreenRecorderSDK.RecordParams
            {
                x = bounds.X,
                y = bounds.Y,
                width = bounds.Width,
                height = bounds.Height,
                video_quality = 0,
                audio_type = 0,
                enable_microphone = _isMicrophoneOn ? 1 : 0,
            };
            if (ScreenRecorderHelper.StartRecord(_handle, param) < 0)
            {
                ShowErrorAndClose("开始录课失败");
                return;
            }
            _isRecording = true;
            UpdateState();
        }

        private void ShowErrorAndClose(string text)
        {
            new ConfirmWindow(text, MessageBoxButton.OK) { Owner = this }.ShowDialog();
            Close();
        }

        private void UpdateState()
        {
            tbStatus.Text = !_isRecording ? "未开始" : (_isPaused ? "已暂停" : "录制中");
            btnPause.Content = _isPaused ? "继续" : "暂停";
            btnMicrophone.Content = _isMicrophoneOn ? "关闭麦克风" : "打开麦克风";
            btnPause.IsEnabled = _isRecording;
            btnMicrophone.IsEnabled = _isRecording;
        }

        /// <summary>
        /// Called by the SDK on its own thread; the message is shown on the UI thread.
        /// </summary>
        private void OnRecordMessage(int handle, int type, string data)
        {
            Dispatcher.BeginInvoke(new Action(() => tbMessage.Text = data));
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            int result = _isPaused ? ScreenRecorderHelper.ResumeRecord(_handle) : ScreenRecorderHelper.PauseRecord(_handle);
            if (result >= 0)
            {
                _isPaused = !_isPaused;
            }
            UpdateState();
        }

        private void btnMicrophone_Click(object sender, RoutedEventArgs e)
        {
            if (ScreenRecorderHelper.SetScreenRecordMicrophoneState(_handle, _isMicrophoneOn ? 0 : 1) >= 0)
            {
                _isMicrophoneOn = !_isMicrophoneOn;
            }
            UpdateState();
        }

        private void btnTestAudio_Click(object sender, RoutedEventArgs e)
        {
            new TestAudioWindow { Owner = this }.ShowDialog();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A recording is stopped only after the user confirms, unless the toolbar asked.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_isRecording && !_isStopRequested)
            {
                ConfirmWindow confirm = new ConfirmWindow("确定结束录课吗？", MessageBoxButton.OKCancel) { Owner = this };
                if (confirm.ShowDialog() != true)
                {
                    e.Cancel = true;
                    return;
                }
            }
            StopRecord();
        }

        private void StopRecord()
        {
            if (_isRecording)
            {
                ScreenRecorderHelper.StopRecord(_handle);
                _isRecording = false;
            }
            ScreenRecorderHelper.Release();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            _miniServerCommManager?.stopGetAction();
        }

        /// <summary>
        /// Runs on the polling thread; action 81 stops the recording and closes the program.
        /// </summary>
        private void MiniServerCommManager_OnGetActionCompleted(object sender, GetActionCompletedEventArgs e)
        {
            try
            {
                MSAction action = JsonConvert.DeserializeObject<MSAction>(e._result);
                if (action != null && action.cmd_id == CMD_STOP_RECORD)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _isStopRequested = true;
                        Close();
                    }));
                }
            }
            catch (Exception ex)
            {
                Singleton<ScreenRecorderLog>.Instance.Error("MainWindow:get action parse error", ex);
            }
        }
    }
}
