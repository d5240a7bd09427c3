using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using CourseCommon.Utils;
using CourseToolBar.TBControl;
using CourseToolBar.Utils;
using log4net;

namespace CourseToolBar
{
    /// <summary>
    /// The teacher's floating toolbar: the main buttons, the more-tools panel, the side tabs that
    /// fold it against the screen edge and the switch of the layout editing. It creates
    /// HandleCenter, which dispatches every button and every action of the local service, and
    /// HandleButton, which holds the buttons and their layout; each member below hands on to them.
    /// </summary>
    public partial class ToolsWindow : Window, IToolsWindow
    {
        private static readonly ILog DebugLog = LogManager.GetLogger("DebugLog");
        private static readonly ILog ErrorLog = LogManager.GetLogger("ErrorLog");

        private readonly HandleCenter _handleCenter;
        private readonly HandleButton _handleButton;
        private bool _isLeft;
        private bool _isDrag;
        private Point _pos;

        public ToolsWindow()
        {
            DebugLog.Debug("create ToolsWindow");
            InitializeComponent();
            var sideLeft = Properties.Resources.btn_side_left.BitmapToImageSource();
            var sideRight = Properties.Resources.btn_side_right.BitmapToImageSource();
            btn_side_left.BGImage_free = btn_side_left.BGImage_free_down = sideRight;
            btn_side_left.BGImage_side = btn_side_left.BGImage_side_down = sideLeft;
            btn_side_right.BGImage_free = btn_side_right.BGImage_free_down = sideLeft;
            btn_side_right.BGImage_side = btn_side_right.BGImage_side_down = sideRight;
            btn_side_left.isSide = false;
            btn_side_right.isSide = false;

            _handleCenter = new HandleCenter();
            _handleButton = new HandleButton(DebugLog, ErrorLog, _handleCenter, this);
            // The buttons exist before HandleCenter's watchers first ask for their state.
            _handleButton.ApplyInitUI();
            _handleCenter.Initialize(this, DebugLog, ErrorLog);
        }

        /// <summary>The teacher's saved layout, or the server's when the file is another teacher's.</summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DebugLog.Debug("ToolsWindow:Loaded");
            _handleButton.LoadFromFile();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Top = SystemParameters.WorkArea.Top + (SystemParameters.WorkArea.Height - ActualHeight) / 2;
                PlaceAtSide();
            }), DispatcherPriority.Loaded);
        }

        /// <summary>Keeps the bar against its edge and inside the work area.</summary>
        private void PlaceAtSide()
        {
            Rect area = SystemParameters.WorkArea;
            Left = _isLeft ? area.Left : area.Right - ActualWidth;
            Top = Math.Max(area.Top, Math.Min(Top, area.Bottom - ActualHeight));
            MoreTools.Placement = _isLeft ? PlacementMode.Right : PlacementMode.Left;
        }

        private void OnUI(Action action)
        {
            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.Invoke(action);
            }
        }

        #region IToolsWindow
        public HandleButton GetHandleButton() => _handleButton;

        public HandleCenter GetHandleCenter() => _handleCenter;

        public bool SyncScreenIsEnable() => _handleButton.SyncScreenIsEnable();

        public bool IsSpeechTransEnabled() => _handleButton.IsSpeechTransEnabled();

        public bool IsScreenRecorderEnabled() => _handleButton.IsScreenRecorderEnabled();

        /// <summary>Unfolds the bar.</summary>
        public void Free()
        {
            OnUI(() => SetFolded(false));
        }

        public void SetIsDrag(bool isDrag)
        {
            _isDrag = isDrag;
        }

        /// <summary>Folds the bar against its edge, leaving the side tab, so a tool can use the screen.</summary>
        public void Side()
        {
            OnUI(() =>
            {
                if (!_isDrag)
                {
                    SetFolded(true);
                }
            });
        }

        /// <summary>Moves the bar to the other edge.</summary>
        public void CmdSide()
        {
            OnUI(() =>
            {
                _isLeft = !_isLeft;
                btn_side_left.Visibility = _isLeft ? Visibility.Collapsed : Visibility.Visible;
                btn_side_right.Visibility = _isLeft ? Visibility.Visible : Visibility.Collapsed;
                _handleButton.SetSideButtonState(_isLeft);
                Dispatcher.BeginInvoke(new Action(PlaceAtSide), DispatcherPriority.Loaded);
            });
        }

        public void SetSyncScreenButton(bool started) => OnUI(() => _handleButton.SetSyncScreenButton(started));

        public void SetSyncScreenButtonEnable(bool enable) => OnUI(() => _handleButton.SetSyncScreenButtonEnable(enable));

        /// <summary>The more-tools button opens the panel, or closes it when open.</summary>
        public void ShowMoreTools()
        {
            OnUI(() => MoreTools.IsOpen = !MoreTools.IsOpen);
        }

        public void CloseMoreTools()
        {
            OnUI(() => MoreTools.IsOpen = false);
        }

        /// <summary>
        /// Action 57: the teacher's layout, then the buttons laid out again, so that a captions
        /// right HandleCenter has just read shows even when the layout itself did not change.
        /// </summary>
        public void ApplyImageButtons(MSAction action)
        {
            OnUI(() =>
            {
                _handleButton.LoadFromAction(action);
                _handleButton.ApplyToUI();
            });
        }

        /// <summary>
        /// Lays the buttons out in the given order: the main group on the bar, the rest in the
        /// more-tools panel. Course settings and captions show only while HandleCenter allows them.
        /// </summary>
        public void ApplyImageButtons(Dictionary<string, TBImageButton> buttons)
        {
            OnUI(() =>
            {
                MainButtons.Children.Clear();
                MoreButtons.Children.Clear();
                foreach (var button in buttons.Values)
                {
                    (button.Parent as Panel)?.Children.Remove(button);
                    bool hidden = (HandleButton.CmdCourseSetting.Equals(button.Name) && !_handleCenter.IsCourseSettingVisible)
                        || (HandleButton.CmdSpeechTranscriber.Equals(button.Name) && !_handleCenter.IsSpeechTransVisible);
                    button.Visibility = hidden ? Visibility.Collapsed : Visibility.Visible;
                    if (HandleButton.CategoryMain.Equals(button.Category))
                    {
                        MainButtons.Children.Add(button);
                    }
                    else
                    {
                        MoreButtons.Children.Add(button);
                    }
                }
            });
        }

        public void SetLiveButton(bool started) => OnUI(() => _handleButton.SetLiveButton(started));

        public void SetSpeechTransButton(bool started) => OnUI(() => _handleButton.SetSpeechTransButton(started));

        public void SetScreenRecorderButton(bool started) => OnUI(() => _handleButton.SetScreenRecorderButton(started));

        public void SetSpeechTransButtonEnable(bool enable) => OnUI(() => _handleButton.SetSpeechTransButtonEnable(enable));

        public void SetScreenRecorderButtonEnable(bool enable) => OnUI(() => _handleButton.SetScreenRecorderButtonEnable(enable));

        public TBImageButton GetFirstEmptyButton(string category)
        {
            Panel panel = HandleButton.CategoryMain.Equals(category) ? (Panel)MainButtons : MoreButtons;
            return panel.Children.OfType<TBImageButton>().FirstOrDefault(b => b.IsSpaceItem);
        }

        /// <summary>The buttons as they stand on screen, the bar first, then the panel.</summary>
        public Dictionary<string, TBImageButton> GetUIButtons(bool containEmpty)
        {
            var buttons = new Dictionary<string, TBImageButton>();
            foreach (var button in MainButtons.Children.OfType<TBImageButton>().Concat(MoreButtons.Children.OfType<TBImageButton>()))
            {
                if (containEmpty || !button.IsSpaceItem)
                {
                    buttons[button.Name] = button;
                }
            }
            return buttons;
        }

        public void SetBtnSwitchDropVisible(Visibility visibility)
        {
            OnUI(() => btn_switchDrop.Visibility = visibility);
        }
        #endregion

        private void SetFolded(bool folded)
        {
            Tools_Panel.Visibility = folded ? Visibility.Collapsed : Visibility.Visible;
            btn_side_left.isSide = folded;
            btn_side_right.isSide = folded;
            if (folded)
            {
                MoreTools.IsOpen = false;
            }
            Dispatcher.BeginInvoke(new Action(PlaceAtSide), DispatcherPriority.Loaded);
        }

        private void btn_side_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            SetFolded(Tools_Panel.Visibility == Visibility.Visible);
        }

        /// <summary>
        /// Editing on: blanks fill the bar and the panel and buttons can be dragged between them.
        /// Editing off: the layout is saved to the server and, once it accepts, to the file.
        /// </summary>
        private void btn_switchDrop_Click(object sender, RoutedEventArgs e)
        {
            bool editing = !_handleButton.AllowDrop;
            _handleButton.SwitchAllowDrop();
            btn_switchDrop.Content = editing ? "完成" : "编辑";
            MoreTools.IsOpen = editing;
            if (!editing)
            {
                _handleButton.ClickSave();
            }
        }

        private void btn_moreclose_Click(object sender, RoutedEventArgs e)
        {
            MoreTools.IsOpen = false;
        }

        private void MenuClose_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(this, "还未结束上课，是否关闭?", "关闭工具栏", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                DebugLog.Debug("ToolsWindow:close");
                GalvaTor.Common.AirService.Instance.StopService();
                _handleCenter.Close();
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _pos = e.GetPosition(null);
        }

        /// <summary>A drag moves the bar freely; it then keeps its height at the nearer edge.</summary>
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || _handleButton.AllowDrop)
            {
                return;
            }
            Vector moved = e.GetPosition(null) - _pos;
            if (Math.Abs(moved.X) > 10 || Math.Abs(moved.Y) > 10)
            {
                _isDrag = true;
                DragMove();
                _isDrag = false;
                Rect area = SystemParameters.WorkArea;
                bool left = Left + ActualWidth / 2 < area.Left + area.Width / 2;
                if (left != _isLeft)
                {
                    CmdSide();
                }
                Dispatcher.BeginInvoke(new Action(PlaceAtSide), DispatcherPriority.Loaded);
            }
        }
    }
}
