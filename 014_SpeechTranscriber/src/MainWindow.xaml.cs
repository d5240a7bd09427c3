/*
 * Captures microphone audio, streams it to a BDSpeechTrans object and shows the recognized text as
 * a running transcript. NAudio delivers PCM chunks that are queued for one background thread,
 * which passes them to BDSpeechTrans.SendData. BDSpeechTrans reports text through AddDataToQueue,
 * which feeds a second queue drained by another thread. That thread rebuilds the displayed
 * transcript and appends finished sentences to a history file. Each queue is paired with a
 * counting semaphore: producers enqueue under a lock and then call Release, and consumers wait
 * with a one-second timeout so they can see _isStop. Device notifications, toolbar dragging and
 * scale animations that swap this window with a floating MinimizeWindow run on the UI side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using Newtonsoft.Json;
using SpeechTranscriber.Model;

namespace SpeechTranscriber
{
    public partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// Replaced by a new instance on every SetMinimize, so a reference kept elsewhere to an
        /// earlier instance stops pointing at the visible floating window.
        /// </summary>
        MinimizeWindow _minimizeWindow = null;
        // 保存当前字幕结果
        private StringBuilder _speechResult = new StringBuilder("");
        /// <summary>
        /// Scratch buffer rebuilt for every dequeued message as committed text plus the current
        /// partial sentence; only HandleSpeechDataThread writes it.
        /// </summary>
        private StringBuilder _speechTempResult = new StringBuilder("");

        /// <summary>
        /// Stays null unless exactly one command-line argument is given, and is then handed to
        /// SpeechHistoryHelper.
        /// </summary>
        private string _publishId = null;


        // 字幕数据队列锁信号量
        private Semaphore _msgSemaphore = null;
        // 字幕音频数据队列锁信号量
        private Semaphore _sendSemaphore = null;
        // 字幕数据队列
        private Queue<SpeechData> _queueSpeechCallbackData = new Queue<SpeechData>();
        // 字幕音频数据队列
        private Queue<byte[]> _queueSpeechSendData = new Queue<byte[]>();

        // 是否停止工作
        private bool _isStop = false;
        // 字幕历史文件操作类
        private Common.Utils.SpeechHistoryHelper _speechHistoryHelper = null;
        // 最后一次记录的鼠标坐标
        private Point _lastPoint = new Point();

        /// <summary>
        /// Used here only to send the fatal-error action, and its completion handler only logs the
        /// outcome.
        /// </summary>
        private MiniServerCommManager _miniServerCommManager = null;
        // 录音
        private WaveInEvent _captureMic = null;
        // 字幕
        private SpeechTrans.BDSpeechTrans _baiduSpeechTrans = null;

        /// <summary>
        /// Getter-only, so it can be assigned only in the constructor; it is also the window's
        /// DataContext.
        /// </summary>
        public SpeechTranscriberViewModel SpeechTranscriberViewModel
        {
            get;
        }

        /// <summary>
        /// Kept as fields so Dispose can unregister the same client from the same enumerator and
        /// detach its handlers.
        /// </summary>
        private CustomNotificationClient _notificationClient = null;
        private MMDeviceEnumerator _MMDevice = null;

        /// <summary>
        /// True only while RefreshAudioDeviceList has found no usable device; it makes a TransError
        /// stop the client instead of restarting it.
        /// </summary>
        private bool _isNoMicrophone = false;

        /// <summary>
        /// Order matters: both semaphores are created before the worker threads start, because each
        /// thread waits on its semaphore at once. BDSpeechTrans receives OnMessageCallback for
        /// status and AddDataToQueue for text.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();

            string[] args = Environment.GetCommandLineArgs();
            // Element 0 is the executable path, so a length of 2 means exactly one user argument;
            // with "app.exe 42", _publishId becomes "42".
            if (args.Length == 2)
            {
                _publishId = args[1];
            }

            _baiduSpeechTrans = new SpeechTrans.BDSpeechTrans(OnMessageCallback, AddDataToQueue);
            _speechHistoryHelper = new Common.Utils.SpeechHistoryHelper(_publishId);
            // Initial count 0 with no practical ceiling: each Release pairs with one Enqueue, so
            // the count matches the number of queued items.
            _msgSemaphore = new Semaphore(0, int.MaxValue);
            _sendSemaphore = new Semaphore(0, int.MaxValue);
            // 启动线程处理字幕数据
            StartProceeSpeechDataThread();
            // 启动线程处理语音数据发送任务
            StartSendSpeechDataThread();
            // 初始化
            InitialMiniServerCommManager();
            // 显示悬浮窗

            _minimizeWindow = new MinimizeWindow(this);
            // Created after the worker threads start; they touch it only when a message arrives.
            this.SpeechTranscriberViewModel = new SpeechTranscriberViewModel();
            this.DataContext = this.SpeechTranscriberViewModel;
            microphone.SelectionChanged += microphone_SelectionChanged;
            // The popup outline is computed from the font-setting control's size; see
            // GetPathGeometry for the shape.
            _popupFontSettingPath.Data = GetPathGeometry(_fontSettingControl.Width, _fontSettingControl.Height);
        }

        /// <summary>
        /// Hides the window from the taskbar, places the floating window, fills the microphone list
        /// (which also starts capture and the client), then subscribes to device notifications and
        /// loads saved history. An exception is only logged, so the remaining steps are skipped.
        /// </summary>
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowHelper.HideTaskBarWindow(this);
                _minimizeWindow.SetWindowPosition();
                // 更新麦克风列表
                RefreshAudioDeviceList();
                // 初始化麦克风设备状态监听
                InitMicrophoneDeviceMonitor();
                // 加载历史字幕
                string speechHistory = _speechHistoryHelper.GetSpeechHistory();
                // Seeding _speechResult with the history means every later rebuild in
                // HandleSpeechDataThread shows the saved text first.
                _speechResult.Append(speechHistory);
                UpdateDisplayContent(speechHistory);
            }
            catch (Exception ex)
            {
                Log.SpeechTranscriberLog.Instance.Error($"MainWindow_Loaded error. err={ex}");
            }
        }

        private void microphone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An event with nothing deselected is ignored, so only a switch from one device to
                // another restarts capture here.
                if (e.RemovedItems.Count == 0)
                {
                    return;
                }

                // The as-cast yields null when nothing or a different item type is selected, and
                // the command then receives null.
                AudioDeviceInfo selectedMicrophone = microphone.SelectedItem as AudioDeviceInfo;
                SpeechTranscriberViewModel.SelectMicrophoneCommand?.Execute(selectedMicrophone);
                // 初始化语音客户端
                InitCaptureWaveIn();
            }
            catch (Exception ex)
            {
                Log.SpeechTranscriberLog.Instance.Error($"microphone_SelectionChanged error. err={ex}");
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Detached before Dispose so that later list changes do not restart capture on a
            // closing window.
            microphone.SelectionChanged -= microphone_SelectionChanged;
            Dispose();
        }

        /// <summary>
        /// The empty body keeps the base handling of touch boundary feedback from running.
        /// </summary>
        protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
        {
        }

        /// <summary>
        /// Records the drag start point. The toolbar grid captures the mouse only when
        /// BarrageHeight is a fixed number rather than "*", so moves keep arriving after the
        /// pointer leaves the grid.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            _lastPoint = e.GetPosition(null);

            if (e.OriginalSource is Grid)
            {
                Grid grab = e.OriginalSource as Grid;
                if (grab.Name == "toolbar" && SpeechTranscriberViewModel.BarrageHeight != "*")
                {
                    grab.CaptureMouse();
                }
            }
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            e.Handled = false;
            // Dragging is allowed only over the toolbar grid with the left button held and a fixed
            // BarrageHeight; OnMouseLeftButtonDown and OnMouseUp apply the same test.
            if (e.LeftButton == MouseButtonState.Pressed && (e.OriginalSource is Grid && (e.OriginalSource as Grid).Name == "toolbar" && SpeechTranscriberViewModel.BarrageHeight != "*"))
            {
                Point position = e.GetPosition(null);
                double offsetY = SpeechTranscriberViewModel.MoveHeight;
                double deltaY = position.Y - _lastPoint.Y;
                // MoveHeight grows upward, so dragging down (positive deltaY) reduces it.
                offsetY -= deltaY;
                // Reached only when BarrageHeight is not "*", and it is then read as a height in
                // pixels.
                double speechTransHeight = double.Parse(SpeechTranscriberViewModel.BarrageHeight);
                if (offsetY < 0)
                {
                    offsetY = 0;
                }
                else if (speechTransHeight + 40 + 36 + offsetY > System.Windows.SystemParameters.PrimaryScreenHeight)
                {
                    // The offset is clamped to the range 0 to screen height minus BarrageHeight
                    // minus 76 (40 + 36). With a 1080 screen and BarrageHeight "300", an offset of
                    // 1000 becomes 1080 - 300 - 76 = 704.
                    offsetY = SystemParameters.PrimaryScreenHeight - speechTransHeight - 76;
                }
                SpeechTranscriberViewModel.MoveHeight = offsetY;

                // Moving the reference point means each event applies only the change since the
                // previous one.
                _lastPoint = position;
            }
            base.OnMouseMove(e);
        }


        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (e.OriginalSource is Grid)
            {
                Grid grab = e.OriginalSource as Grid;
                // Releases the capture that OnMouseLeftButtonDown took under the same condition.
                if (grab.Name == "toolbar" && SpeechTranscriberViewModel.BarrageHeight != "*")
                {
                    grab.ReleaseMouseCapture();
                }
            }
            base.OnMouseUp(e);
        }

        // 初始化麦克风设备状态监听
        private void InitMicrophoneDeviceMonitor()
        {
            // Called from MainWindow_Loaded after the first list refresh. Device callbacks can
            // arrive off the UI thread, which is why OnMessageCallback refreshes the list through
            // Dispatcher.Invoke.
            _notificationClient = new CustomNotificationClient();
            _notificationClient.DeviceAdded += OnDeviceAdded;
            _notificationClient.DeviceRemoved += OnDeviceRemoved;
            _MMDevice = new MMDeviceEnumerator();
            _MMDevice.RegisterEndpointNotificationCallback(_notificationClient);
        }

        /// <summary>
        /// Returns active endpoints for the given flow, or an empty list when there are none or
        /// enumeration throws, so callers never receive null.
        /// </summary>
        public static List<MMDevice> GetDeviceList(DataFlow dataFlow)
        {
            var list = new List<MMDevice>();
            try
            {
                using (var deviceEnumerator = new MMDeviceEnumerator())
                {

                    var listClost = deviceEnumerator.EnumerateAudioEndPoints(dataFlow, DeviceState.Active).ToList(); ;

                    if (listClost == null || listClost.Count() <= 0)
                    {
                        return list;
                    }
                    list.AddRange(listClost);
                }
            }
            catch (Exception ex)
            {
                Log.SpeechTranscriberLog.Instance.Error($"MainWindow::GetDeviceList exception: ", ex);
            }
            return list;
        }

        private bool IsMicrophoneDevice(string deviceId)
        {
            // Only active capture endpoints are searched, so an added playback device returns
            // false and shows no tip.
            var list = GetDeviceList(DataFlow.Capture);
            if (list == null)
            {
                return false;
            }
            var mmDevice = list.FirstOrDefault(x => x.ID == deviceId);

            if (mmDevice == null)
            {
                return false;
            }
            return true;
        }

        private void OnDeviceAdded(string obj)
        {
            if (!IsMicrophoneDevice(obj))
            {
                return;
            }
            OnMessageCallback(Enums.MessageType.AddMicrophoneDevice);
        }

        /// <summary>
        /// Removal is not checked with IsMicrophoneDevice; any removed endpoint triggers a list
        /// refresh.
        /// </summary>
        private void OnDeviceRemoved(string obj)
        {
            OnMessageCallback(Enums.MessageType.RemoveMicrophoneDevice);
        }

        /// <summary>
        /// Stops the previous capture before starting a new one. Its handler is detached first, so
        /// no further chunks from the old device are queued during teardown.
        /// </summary>
        private void InitCaptureWaveIn()
        {
            if (_captureMic != null)
            {
                _captureMic.DataAvailable -= OnDataAvailable;
                _captureMic?.StopRecording();
                _captureMic?.Dispose();
                _captureMic = null;
            }

            // A null selection gives -1 and leaves no capture running.
            int deviceIndex = SpeechTranscriberViewModel.SelectedMicrophone?.DeviceNumber ?? -1;
            if (deviceIndex < 0)
            {
                return;
            }
            _captureMic = new WaveInEvent();
            _captureMic.DeviceNumber = deviceIndex;
            // 16 kHz, 16-bit, mono is 32,000 bytes per second, so 100 ms of audio arrives as 3,200
            // bytes.
            _captureMic.WaveFormat = new WaveFormat(16000, 16, 1);
            _captureMic.DataAvailable += OnDataAvailable;
            try
            {
                // A start failure is only logged; _captureMic stays assigned and subscribed.
                _captureMic.StartRecording();
            }
            catch (Exception ex)
            {
                Log.SpeechTranscriberLog.Instance.Error("InitCaptureWaveIn exception", ex);
            }

        }

        private void OnDataAvailable(object sender, WaveInEventArgs e)
        {
            // Copies exactly BytesRecorded bytes, because NAudio reuses e.Buffer for later chunks
            // and the buffer may be longer than the data.
            byte[] recorded = new byte[e.BytesRecorded];
            Buffer.BlockCopy(e.Buffer, 0, recorded, 0, e.BytesRecorded);
            lock (_queueSpeechSendData)
            {
                _queueSpeechSendData.Enqueue(recorded);
            }
            // One Release per queued chunk keeps the semaphore count equal to the queue length.
            _sendSemaphore.Release();
        }

        #region 窗口置顶/缩小
        /// <summary>
        /// 激活窗口士最前面
        /// </summary>
        public void ActiveWindow()
        {
            // BeginInvoke lets any thread call this, and it returns before the window is actually
            // shown.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Show();
                this.WindowState = WindowState.Maximized;
                //一定要，否则任务栏点击无效
                this.Activate();
                this.Focus();
                //窗口显示在最前端
                var hwndSource = new System.Windows.Interop.WindowInteropHelper(this);
                var hwnd = hwndSource.Handle;
                NativeMethods.ActivateWindow(hwnd);
                NativeMethods.SetForegroundWindow(hwnd);
                NativeMethods.SetWindowPos(hwnd, NativeMethods.HWND_TOP, 0, 0, 0, 0, 1107u);
            }));
        }

        /// <summary>
        /// 动画缩放中心的相对位置，最小化窗口
        /// </summary>
        private Point SacleCenter
        {
            get
            {
                // The floating window's centre as a fraction of the primary screen, used as
                // RenderTransformOrigin so the main window shrinks into it or grows out of it. A
                // 100-wide window at Left 1800 on a 1920 screen gives x = 1850 / 1920 ≈ 0.96.
                return new Point((float)(_minimizeWindow.Left + (_minimizeWindow.Width / 2)) / SystemParameters.PrimaryScreenWidth,
                                (float)(_minimizeWindow.Top + (_minimizeWindow.Height / 2)) / SystemParameters.PrimaryScreenHeight);
            }
        }

        /// <summary>
        /// 缩小窗口
        /// </summary>
        public void SetMinimize()
        {
            // After the 200 ms shrink completes, the main window is hidden and the floating window
            // is replaced at the same position, then scaled in from its centre over 400 ms.
            ScaleEasingAnimationBegin(this, SacleCenter, 1, 0, TimeSpan.FromMilliseconds(200), (object s, EventArgs e) =>
            {
                this.WindowState = WindowState.Minimized;
                this.Visibility = Visibility.Hidden;
                var MinimizeWindowLeft = _minimizeWindow.Left;
                var MinimizeWindowTop = _minimizeWindow.Top;
                _minimizeWindow.Close();
                _minimizeWindow = null;
                _minimizeWindow = new MinimizeWindow(this) { Left = MinimizeWindowLeft, Top = MinimizeWindowTop };
                _minimizeWindow.Visibility = Visibility.Visible;
                ScaleEasingAnimationBegin(_minimizeWindow, new Point(0.5, 0.5), 0, 1, TimeSpan.FromMilliseconds(400));
            });
        }

        /// <summary>
        /// 最大化窗口
        /// </summary>
        public void SetMaximize()
        {
            // Hides the floating window, grows the main window from the floating window's centre,
            // and then maximizes and brings it to the front asynchronously.
            _minimizeWindow.Visibility = Visibility.Hidden;
            ScaleEasingAnimationBegin(this, SacleCenter, 0, 1, TimeSpan.FromMilliseconds(200));
            ActiveWindow();
        }

        public void BtnMinimize_OnClick(object sender, RoutedEventArgs e)
        {
            SetMinimize();
        }

        /// <summary>
        /// Replaces any existing RenderTransform on the element. Completed is attached only to the
        /// Y animation, so the callback runs once. FillBehavior.Stop returns the scale to 1
        /// afterwards, so a shrink to 0 leaves no lasting zero scale.
        /// </summary>
        private void ScaleEasingAnimationBegin(UIElement element, Point center, double from, double to, TimeSpan time, EventHandler completed = null)
        {
            ScaleTransform scaleTransform = new ScaleTransform();
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(scaleTransform);
            element.RenderTransform = transformGroup;
            element.RenderTransformOrigin = center;
            EasingFunctionBase easingFunction = new PowerEase() { EasingMode = EasingMode.EaseInOut, Power = 2 };
            var scaleXAnimate = new DoubleAnimation()
            {
                From = from,
                To = to,
                EasingFunction = easingFunction,
                Duration = time,
                FillBehavior = FillBehavior.Stop
            };
            var scaleYAnimate = new DoubleAnimation()
            {
                From = from,
                To = to,
                EasingFunction = easingFunction,
                Duration = time,
                FillBehavior = FillBehavior.Stop
            };
            if (completed != null)
            {
                scaleYAnimate.Completed += completed;
            }
            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleXAnimate);
            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleYAnimate);
        }
        #endregion

        /// <summary>
        /// Called by BDSpeechTrans and by device notifications, possibly off the UI thread. Every
        /// message type is logged at the end, except a TransError while no microphone exists, which
        /// returns early.
        /// </summary>
        public void OnMessageCallback(Enums.MessageType type, string data = "")
        {
            switch (type)
            {
                case Enums.MessageType.TransError:
                    {
                        // 麦克风设备不存在时 需要手动重启
                        if (_isNoMicrophone)
                        {
                            _baiduSpeechTrans?.StopWork();
                            return;
                        }
                        // 尝试重启语音转写
                        else
                        {
                            Log.SpeechTranscriberLog.Instance.Debug($"MainWindow::OnMessageCallback 发生错误,需要重启");
                            // The restart runs as a task so the caller is not blocked by the
                            // one-second pause between stop and start.
                            Task.Factory.StartNew(() =>
                            {
                                PrintMessage.Print(PrintMessage.MsgType.Tip, "正在启动语音识别服务...", 3);
                                _baiduSpeechTrans?.StopWork();
                                Thread.Sleep(1000);
                                _baiduSpeechTrans?.StartWork();
                            });
                        }
                        break;
                    }
                case Enums.MessageType.StartWorkFailed:
                    {
                        Log.SpeechTranscriberLog.Instance.Debug($"MainWindow::OnMessageCallback 启动字幕失败！");
                        break;
                    }
                case Enums.MessageType.AddMicrophoneDevice:
                    {
                        PrintMessage.Print(PrintMessage.MsgType.Tip, "有新的麦克风设备连接，如需使用请在工具栏中进行切换", 3);
                        // Invoke blocks the caller until the UI thread has rebuilt the list, which
                        // also restarts capture and may start the client.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            RefreshAudioDeviceList();
                        }));
                        break;
                    }
                case Enums.MessageType.RemoveMicrophoneDevice:
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            RefreshAudioDeviceList();
                        }));
                        break;
                    }
                case Enums.MessageType.FatalError:
                    {
                        ProcessFatalError();
                        break;
                    }
                default:
                    break;
            }
            Log.SpeechTranscriberLog.Instance.Debug($"MainWindow::OnMessageCallback type={type} data={data}");
        }

        public void ProcessFatalError()
        {
            if (_miniServerCommManager != null)
            {
                // The request completes asynchronously, and the response arrives in
                // OnSendActionCompleted.
                _miniServerCommManager.sendAction(79, "", 4);
            }
        }

        private void StartProceeSpeechDataThread()
        {
            // A background thread does not keep the process alive after the window closes.
            Thread th = new Thread(HandleSpeechDataThread)
            {
                Name = "HandleSpeechDataThread",
                IsBackground = true
            };
            th.Start();
        }

        /// <summary>
        /// Runs on whatever thread BDSpeechTrans calls it from; the lock guards the queue, and the
        /// Release after it lets the consumer take exactly one item.
        /// </summary>
        public void AddDataToQueue(Enums.SpeechDataType type, string speech)
        {
            SpeechData data = new SpeechData(type, speech);
            lock (_queueSpeechCallbackData)
            {
                _queueSpeechCallbackData.Enqueue(data);
            }
            _msgSemaphore.Release();
        }

        /// <summary>
        /// Waits at most one second at a time so _isStop is rechecked. SentenceTempResult shows
        /// partial text, SentenceEnd commits text and writes it to history, and SentenceStart shows
        /// only committed text, dropping any partial.
        /// </summary>
        private void HandleSpeechDataThread()
        {
            Log.SpeechTranscriberLog.Instance.Debug($"MainWindow::HandleSpeechDataThread start");
            _isStop = false;
            // 用于定时强制换行
            int count = 0;
            while (!_isStop)
            {
                // 从队列取出数据
                if (_msgSemaphore.WaitOne(1000))
                {
                    SpeechData speechData;
                    lock (_queueSpeechCallbackData)
                    {
                        speechData = _queueSpeechCallbackData.Dequeue();
                    }
                    if (speechData == null)
                    {
                        continue;
                    }
                    string speechString = "";
                    switch (speechData.Type)
                    {
                        case Enums.SpeechDataType.SentenceStart:
                            break;
                        case Enums.SpeechDataType.SentenceTempResult:
                            {
                                speechString = speechData.Speech;
                                break;
                            }
                        case Enums.SpeechDataType.SentenceEnd:
                            {
                                string speech = speechData.Speech;
                                // 每10条记录强制加个换行
                                if (++count == 10)
                                {
                                    speech += "\n";
                                    count = 0;
                                }
                                _speechResult.Append(speech);
                                // 字幕写文件操作
                                _speechHistoryHelper.WriteToFile(speech);
                                break;
                            }
                    }
                    // With committed "AB" and partial "C", the display is "ABC"; a later
                    // SentenceEnd "CD" makes the committed text "ABCD", and the display becomes
                    // "ABCD".
                    _speechTempResult.Clear();
                    _speechTempResult.Append(_speechResult);
                    _speechTempResult.Append(speechString);
                    UpdateDisplayContent(_speechTempResult.ToString());
                }
            }
            Log.SpeechTranscriberLog.Instance.Debug($"MainWindow::HandleSpeechDataThread exit");
        }

        /// <summary>
        /// 界面显示最新字幕内容
        /// </summary>
        /// <param name="text"></param>
        private void UpdateDisplayContent(string text)
        {
            // 更改界面显示字幕
            this.SpeechTranscriberViewModel.BarrageContent = text;
            // BarrageContent is set on the caller's thread. Invoke then waits for the UI thread to
            // scroll to the newest text, and when already on the UI thread, as from
            // MainWindow_Loaded, it runs inline.
            this.Dispatcher.Invoke(new Action(() =>
            {
                scrollViewer.ScrollToEnd();
            }));
        }


        /********************************* 音频数据发送处理 ********************************/

        private void StartSendSpeechDataThread()
        {
            // A background thread, like the speech-data thread, so it does not keep the process
            // alive.
            Thread th = new Thread(HandleSendDataThread)
            {
                Name = "HandleSendDataThread",
                IsBackground = true
            };
            th.Start();
        }

        /// <summary>
        /// Forwards chunks to BDSpeechTrans in arrival order. Null or empty chunks are skipped, and
        /// the count check under the lock avoids dequeuing from an empty queue.
        /// </summary>
        private void HandleSendDataThread()
        {
            Log.SpeechTranscriberLog.Instance.Debug($"MainWindow::HandleSendDataThread start");
            _isStop = false;
            while (!_isStop)
            {
                // 从队列取出数据，发送语音客户端
                if (_sendSemaphore.WaitOne(1000))
                {
                    byte[] data;
                    lock (_queueSpeechSendData)
                    {
                        if (_queueSpeechSendData.Count <= 0)
                        {
                            continue;
                        }
                        data = _queueSpeechSendData.Dequeue();
                    }
                    if (data == null)
                    {
                        continue;
                    }

                    if (data.Length <= 0)
                    {
                        continue;
                    }

                    _baiduSpeechTrans.SendData(data, data.Length);
                }
            }
            Log.SpeechTranscriberLog.Instance.Debug($"MainWindow::HandleSpeechDataThread exit");
        }

        /// <summary>
        /// Rebuilds the list and reselects the previous device by DeviceID, which is the product
        /// GUID string. Devices sharing a GUID match alike, and the last one listed wins. It then
        /// restarts capture and starts the client if it is not already running.
        /// </summary>
        private void RefreshAudioDeviceList()
        {
            _isNoMicrophone = false;
            var selectDevice = SpeechTranscriberViewModel.SelectedMicrophone?.DeviceID;
            SpeechTranscriberViewModel.Microphones?.Clear();

            // Index -1 is included so the WaveIn mapper entry is enumerated along with devices 0
            // to DeviceCount-1. The filters below drop it. Each entry keeps its WaveIn device
            // number, which is passed to WaveInEvent.DeviceNumber.
            var devices = Enumerable.Range(-1, WaveIn.DeviceCount + 1).Select(n => WaveIn.GetCapabilities(n)).ToArray();
            // Counts up from -1, the mapper, in step with the entries.
            int deviceNumber = -2;
            if (devices == null || devices.Count() == 0)
            {
                PrintMessage.Print(PrintMessage.MsgType.Tip, "没有可用的麦克风设备", 3);
                return;
            }
            Log.SpeechTranscriberLog.Instance.Debug($"MainWindow::RefreshAudioDeviceList deviceInfo={devices}");
            AudioDeviceInfo selectedInfo = null;
            foreach (var device in devices)
            {
                // Incremented before the filters, so skipped entries still use up a number: with
                // entries mapper, A and B, the numbers are -1, 0 and 1.
                deviceNumber++;
                // The mapper entry is recognized by its product name, and entries with the
                // all-zero GUID are dropped next.
                if (device.ProductName == "Microsoft 声音映射器")
                {
                    continue;
                }
                if (device.ProductGuid.ToString() == "00000000-0000-0000-0000-000000000000")
                {
                    continue;
                }
                var adInfo = new AudioDeviceInfo(device.ProductGuid.ToString(), device.ProductName) { DeviceNumber = deviceNumber };
                SpeechTranscriberViewModel.Microphones.Add(adInfo);
                if (selectDevice != null && selectDevice == adInfo.DeviceID)
                {
                    selectedInfo = adInfo;
                }
            }
            if (SpeechTranscriberViewModel.Microphones.Count == 0)
            {
                // A placeholder entry is shown instead, and the method returns without starting
                // capture or the client.
                _isNoMicrophone = true;
                var adInfo = new AudioDeviceInfo("noMicrophoneDevice", "没有麦克风设备");
                SpeechTranscriberViewModel.Microphones.Add(adInfo);
                SpeechTranscriberViewModel.SelectedMicrophone = adInfo;
                PrintMessage.Print(PrintMessage.MsgType.Tip, "没有可用的麦克风设备", 3);
                // 没有麦克风设备情况  一点不启动
                return;
            }
            else
            {
                // 设备被移除时 重置麦克风
                if (!string.IsNullOrEmpty(selectDevice) && selectDevice != "noMicrophoneDevice" && selectedInfo == null)
                {
                    // Shown only when a real earlier selection has disappeared; an empty selection
                    // and the placeholder ID are excluded.
                    PrintMessage.Print(PrintMessage.MsgType.Tip, "当前麦克风设备已被移除，将使用默认设备", 3);
                }
            }
            if (selectedInfo == null)
            {
                // Falls back to the first listed device.
                SpeechTranscriberViewModel.MicrophoneSelectedIndex = 0;
            }
            else
            {
                SpeechTranscriberViewModel.SelectedMicrophone = selectedInfo;
            }
            // 初始化语音客户端
            InitCaptureWaveIn();
            // When the client is already running, only capture is restarted.
            if (!_baiduSpeechTrans.IsWorking)
            {
                _baiduSpeechTrans.StartWork();
            }
        }

        /// <summary>
        /// Builds a closed outline: a rectangle with corners of radius r and a triangular pointer
        /// of half-width side on its bottom edge. The tip sits at x = width/2 + r - 160. For width
        /// 400, height 200, r 12 and side 12, the pointer runs from (40,224) to the tip at (52,236)
        /// and back to (64,224). The whole outline is 424 by 236.
        /// </summary>
        public static PathGeometry GetPathGeometry(double width, double height, double r = 12, double side = 12)
        {
            int sub = 160;
            PathGeometry myPathGeometry = new PathGeometry();
            PathFigure myPathFigure = new PathFigure();
            myPathFigure.IsClosed = true;
            myPathFigure.StartPoint = new Point(r, 0);
            myPathFigure.Segments.Add(new ArcSegment(new Point(0, r), new System.Windows.Size(r, r), 0, false, SweepDirection.Counterclockwise, true));
            myPathFigure.Segments.Add(new LineSegment(new Point(0, r + height), true));
            myPathFigure.Segments.Add(new ArcSegment(new Point(r, r + height + r), new System.Windows.Size(r, r), 0, false, SweepDirection.Counterclockwise, true));
            myPathFigure.Segments.Add(new LineSegment(new Point(width / 2 + r - side - sub, r + height + r), true));
            myPathFigure.Segments.Add(new LineSegment(new Point(width / 2 + r - sub, r + height + r + side), true));
            myPathFigure.Segments.Add(new LineSegment(new Point(width / 2 + r + side - sub, height + r + r), true));
            myPathFigure.Segments.Add(new LineSegment(new Point(width + r, r + height + r), true));
            myPathFigure.Segments.Add(new ArcSegment(new Point(width + r + r, height + r), new System.Windows.Size(r, r), 0, false, SweepDirection.Counterclockwise, true));
            myPathFigure.Segments.Add(new LineSegment(new Point(width + r + r, r), true));
            myPathFigure.Segments.Add(new ArcSegment(new Point(width + r, 0), new System.Windows.Size(r, r), 0, false, SweepDirection.Counterclockwise, true));
            myPathGeometry.Figures.Add(myPathFigure);
            return myPathGeometry;
        }

        /// <summary>
        /// 初始化MiniServerCommManager
        /// </summary>
        private void InitialMiniServerCommManager()
        {
            // Created in the constructor so that ProcessFatalError has a manager by the time any
            // message arrives.
            _miniServerCommManager = new MiniServerCommManager();
            _miniServerCommManager.OnSendActionCompleted += new SendActionCompletedEventHandler(OnSendActionCompleted);
        }

        /// <summary>
        /// 上报完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSendActionCompleted(object sender, SendActionCompletedEventArgs e)
        {
            // Only logs: a transport error stops early, otherwise e.result is parsed as JSON,
            // where status 1 counts as success and any other status logs the message. Parse
            // exceptions are caught and logged.
            Log.SpeechTranscriberLog.Instance.Debug("MainWindow:send action completed:result:" + e.result);

            if (e.error)
            {
                Log.SpeechTranscriberLog.Instance.Debug("MainWindow:send action error,mMiniServerCommManager_OnSendActionCompleted return");
                return;
            }

            try
            {
                MSSendCmdResponse response = JsonConvert.DeserializeObject<MSSendCmdResponse>(e.result);
                if (response != null)
                {
                    if (response.status == 1)
                    {
                        Log.SpeechTranscriberLog.Instance.Debug("MainWindow:send action success:url:" + e.src_url);
                    }
                    else
                    {
                        Log.SpeechTranscriberLog.Instance.Debug("MainWindow:send action failed:response msg:" + response.msg);
                    }
                }
                else
                {
                    Log.SpeechTranscriberLog.Instance.Debug("MainWindow:send action completed parse no response");
                }
            }
            catch (Exception ex)
            {
                Log.SpeechTranscriberLog.Instance.Error("MainWindow:send action completed parse result to json error:" + ex);
                Log.SpeechTranscriberLog.Instance.Error("MainWindow:send action completed parse result to json error:" + ex);
            }
        }

        public void Dispose()
        {
            // Both worker loops notice this within about one second, at their next wait timeout.
            _isStop = true;
            // 通知语音客户端系统退出
            _baiduSpeechTrans?.SendData("{\"type\": \"FINISH\"}");
            _captureMic?.StopRecording();

            _miniServerCommManager.stopGetAction();

            // Undoes the registration made in InitMicrophoneDeviceMonitor so device changes stop
            // calling into a closed window.
            _MMDevice.UnregisterEndpointNotificationCallback(_notificationClient);
            _notificationClient.DeviceAdded -= OnDeviceAdded;
            _notificationClient.DeviceRemoved -= OnDeviceRemoved;
        }
    }
}
