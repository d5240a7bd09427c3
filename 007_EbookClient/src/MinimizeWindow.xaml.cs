/*
 * A small window that stands in for the minimized main window. It can be dragged, is held inside
 * the work area while it moves, hides from Alt+Tab, and tucks half of itself past the left, right
 * or top edge. Pressing and releasing the left button without moving the window more than 5 pixels
 * calls SetMaximize on the main window. Tucking and sliding out are 200 ms eased animations. While
 * one runs, _animationLock pauses edge clamping and further tucking, and _isFloatFlag remembers a
 * hover slide-out so that leaving the window tucks it again.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using Ebook.Infrastructure;

namespace Ebook.Client
{
    /// <summary>
    /// MinimizeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MinimizeWindow : Window, IEventProvider, IDisposable
    {
        private readonly MainWindow _mainWindow;
        private bool _disposed;
        /// <summary>
        /// Size used for both the horizontal and vertical edge math. Half of it, 52, stays visible
        /// when tucked. With a 1920 wide work area, the right-edge range starts at 1816.
        /// </summary>
        private const double MinimizeSize = 104;
        /// <summary>
        /// Screen position of the window's top-left corner at button down. It is compared on button
        /// up to tell a click from a drag, and is null otherwise.
        /// </summary>
        private Point? _clickPoint;

        /// <summary>
        /// 动画锁（防止动画执行过程中重叠执行）
        /// </summary>
        private bool _animationLock;

        /// <summary>
        /// 是否是浮动的标志
        /// </summary>
        private bool _isFloatFlag;

        public MinimizeWindow(MainWindow mainWindow)
        {
            InitializeComponent();
            RegistEvent();
            _mainWindow = mainWindow;
        }

        public void RegistEvent()
        {
            Loaded += MinimizeWindow_Loaded;
            this.MouseLeftButtonDown += MainWindow_MouseLeftButtonDown;
            this.LocationChanged += MainWindow_LocationChanged;
            this.MouseLeftButtonUp += MainWindow_MouseLeftButtonUp;
        }

        #region 隐藏ALT+TAB切换
        [Flags]
        public enum ExtendedWindowStyles
        {
            /// <summary>
            /// Tool windows are left out of the taskbar and the Alt+Tab list.
            /// </summary>
            WS_EX_TOOLWINDOW = 0x00000080,
        }
        public enum GetWindowLongFields
        {
            /// <summary>
            /// Index of the extended window style for GetWindowLong and SetWindowLong.
            /// </summary>
            GWL_EXSTYLE = (-20),
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]        //获取窗口属性
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        private static extern int IntSetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("kernel32.dll", EntryPoint = "SetLastError")]
        public static extern void SetLastError(int dwErrorCode);

        /// <summary>
        /// The 32-bit user32 exports only SetWindowLong, so the entry point is chosen by pointer
        /// size. The last error is cleared first because a zero return can also be a valid previous
        /// style. Only a zero result together with a nonzero error is thrown as a Win32Exception.
        /// </summary>
        public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            int error = 0;
            IntPtr result = IntPtr.Zero;
            SetLastError(0);
            if (IntPtr.Size == 4)
            {
                var tempResult = IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
                error = Marshal.GetLastWin32Error();
                result = new IntPtr(tempResult);
            }
            else
            {
                result = IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
                error = Marshal.GetLastWin32Error();
            }
            if ((result == IntPtr.Zero) && (error != 0))
            {
                throw new Win32Exception(error);
            }
            return result;
        }
        private static int IntPtrToInt32(IntPtr intPtr)
        {
            // Keeps the low 32 bits without an overflow check.
            return unchecked((int)intPtr.ToInt64());
        }

        private void MinimizeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);

            int exStyle = (int)GetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE);

            // The existing extended styles are kept, and only the tool-window bit is added. The
            // handle exists by Loaded.
            exStyle |= (int)ExtendedWindowStyles.WS_EX_TOOLWINDOW;
            SetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE, (IntPtr)exStyle);
        }
        #endregion

        public void UnRegistEvent()
        {
            Loaded -= MinimizeWindow_Loaded;
            this.MouseLeftButtonDown -= MainWindow_MouseLeftButtonDown;
            this.LocationChanged -= MainWindow_LocationChanged;
            this.MouseLeftButtonUp -= MainWindow_MouseLeftButtonUp;
        }

        public void Dispose()
        {
            // 必须为true
            Dispose(true);
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~MinimizeWindow()
        {
            // 必须为false
            Dispose(false);
        }

        private void Dispose(bool disposing)
        { // 检查当前对象是否已经调用过Dispose()函数
            // A repeated call does nothing, so the handlers are unsubscribed only once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // After an explicit Dispose the finalizer is no longer needed; both paths still
                // unsubscribe the handlers.
                GC.SuppressFinalize(this);
            }
            
            UnRegistEvent();
            _disposed = true;
        }

        public void InitUI()
        {
            // The start position is 70 units from the left and 300 above the bottom of the primary
            // screen.
            this.Left = 70;
            this.Top = SystemParameters.PrimaryScreenHeight - 300;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            if (WindowState == WindowState.Normal)
            {
                // Left or Top below zero means the window is tucked, because moves are otherwise
                // clamped to the work area. The tiny tolerance ignores rounding noise. The left
                // edge is tested before the right and the top, so at most one slide-out starts.
                if (this.Left < -0.000001)
                {
                    _isFloatFlag = true;
                    TranslateEasingAnimationBegin(this, LeftProperty, this.Left, 0, new TimeSpan(0, 0, 0, 0, 200), TranslateAnimation_Completed);
                }
                else if (SystemParameters.WorkArea.Width - this.Left - MinimizeSize < -0.000001)
                {
                    _isFloatFlag = true;
                    // A window tucked on the right slides back so that its full 104 units end at
                    // the work-area edge.
                    TranslateEasingAnimationBegin(this, LeftProperty, this.Left, SystemParameters.WorkArea.Width - MinimizeSize, new TimeSpan(0, 0, 0, 0, 200), TranslateAnimation_Completed);
                }
                else if (this.Top < -0.000001)
                {
                    _isFloatFlag = true;
                    TranslateEasingAnimationBegin(this, TopProperty, this.Top, 0, new TimeSpan(0, 0, 0, 0, 200), TranslateAnimation_Completed);
                }
            }

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Only a window that slid out on hover is tucked again; one merely resting at an edge
            // is left where it is.
            if (_isFloatFlag)
            {
                DoTranslateEasingAnimation();
                _isFloatFlag = false;
            }

            base.OnMouseLeave(e);
        }

        private void MainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove runs until the button is released, so the starting position is taken before
            // it.
            _clickPoint = PointToScreen(new Point(0, 0));
            DragMove();
        }

        /// <summary>
        /// 边缘吸附动画
        /// </summary>
        public void DoTranslateEasingAnimation()
        {
            // A running animation owns Left or Top, so no new one starts until its Completed
            // handler clears the lock.
            if (this.WindowState != WindowState.Normal || this._animationLock)
            {
                return;
            }

            //左侧吸附
            if (this.Left <= 0)
            {
                // Left edge: going from 0 to -52 hides half of the 104 wide window.
                TranslateEasingAnimationBegin(this, LeftProperty, 0, -52, new TimeSpan(0,0,0,0, 200), TranslateAnimation_Completed);
                return;
            }

            //右侧吸附
            if (this.Left >= SystemParameters.WorkArea.Width - MinimizeSize)
            {
                // Right edge: with a 1920 wide work area, Left goes from 1816 to 1868, leaving 52
                // visible.
                TranslateEasingAnimationBegin(this, LeftProperty, SystemParameters.WorkArea.Width - MinimizeSize, SystemParameters.WorkArea.Width - 52, new TimeSpan(0,0, 0, 0, 200), TranslateAnimation_Completed);
                return;
            }

            if (this.Top <= 0)
            {
                TranslateEasingAnimationBegin(this, TopProperty, 0, -52, new TimeSpan(0, 0, 0, 0, 200), TranslateAnimation_Completed);
            }
        }

        private void MainWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Tucking is tried first; then the movement of the window's origin since button down
            // is measured.
            DoTranslateEasingAnimation();

            var p = PointToScreen(new Point(0, 0));
            if (_clickPoint.HasValue)
            {
                var yOffset = _clickPoint.Value.Y - p.Y;
                var xOffset = _clickPoint.Value.X - p.X;
                // Example: an origin at (100, 500) on press and (103, 498) on release gives
                // offsets of -3 and 2, so this counts as a click and SetMaximize is called.
                if (Math.Abs(yOffset) <= 5 && Math.Abs(xOffset) <= 5)
                {
                    _mainWindow.SetMaximize();
                }
            }
            _clickPoint = null;
        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            // While an animation moves the window past an edge, clamping is skipped; otherwise
            // Left would snap back from -52 to 0.
            if (WindowState != WindowState.Normal || this._animationLock)
            {
                return;
            }

            if (Left < 0)
            {
                Left = 0;
            }
            if (Left > SystemParameters.WorkArea.Width - MinimizeSize)
            {
                Left = SystemParameters.WorkArea.Width - MinimizeSize;
            }
            if (Top < 0)
            {
                Top = 0;
            }
            // Keeps the whole window within the work area, for example Top at most 976 on a 1080
            // tall work area.
            if (Top > SystemParameters.WorkArea.Height - MinimizeSize)
            {
                Top = SystemParameters.WorkArea.Height - MinimizeSize;
            }
        }

        /// <summary>
        /// 平移动画实现
        /// </summary>
        /// <param name="element"></param>
        /// <param name="dpProperty"></param>
        /// <param name="from">初始位置</param>
        /// <param name="to">最终位置</param>
        /// <param name="time">动画持续时间</param>
        /// <param name="completed"></param>
        private void TranslateEasingAnimationBegin(Window element, DependencyProperty dpProperty, double from, double to, TimeSpan time, EventHandler completed)
        {
            // The lock is taken before the animation starts, so LocationChanged stops clamping for
            // the whole run.
            _animationLock = true;

            var easingFunction = new PowerEase()
            {
                EasingMode = EasingMode.EaseInOut,
                Power = 2,
            };

            // Power 2 with EaseInOut gives a quadratic speed-up at the start and slow-down at the
            // end.
            var doubleAnimation = new DoubleAnimation()
            {
                From = from,
                To = to,
                EasingFunction = easingFunction,
                Duration = time,
                FillBehavior = FillBehavior.Stop,
            };

            // The animation does not hold its end value (FillBehavior.Stop), so the property is set
            // to it when the animation completes.
            doubleAnimation.Completed += (s, e) => element.SetValue(dpProperty, to);
            // Completed handlers run in subscription order. The final value is therefore written
            // while the lock is still held, and the caller's handler, here the one releasing the
            // lock, runs afterwards.
            if (completed != null)
            {
                doubleAnimation.Completed += completed;
            }
            element.BeginAnimation(dpProperty, doubleAnimation);
        }

        /// <summary>
        /// Releasing the lock lets dragging clamp the position again and allows the next tuck or
        /// slide-out.
        /// </summary>
        private void TranslateAnimation_Completed(object sender, EventArgs e)
        {
            _animationLock = false;
        }
    }
}
