/*
 * Runs a small floating window that can be dragged and that calls MainWindow.SetMaximize when it
 * gets a plain click. The mouse handlers are attached in the constructor and detached in OnClosed.
 * They share _clickPoint, which the button-down handler records and the move and button-up
 * handlers measure from. OnLocationChanged keeps the window inside the work area after every move,
 * and ActiveWindow brings it to the front through the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace SpeechTranscriber
{
    /// <summary>
    /// MinimizeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MinimizeWindow : Window
    {
        readonly MainWindow _mainWindow;
        const double MinimizeSize = 100;
        Point _clickPoint;

        public MinimizeWindow(MainWindow mainWindow)
        {
            InitializeComponent();
            RegistEvent();
            _mainWindow = mainWindow;
        }

        public void RegistEvent()
        {
            Loaded += MinimizeWindow_Loaded;
            MouseLeftButtonDown += MinimizeWindow_MouseLeftButtonDown;
            MouseMove += MinimizeWindow_MouseMove;
            MouseLeftButtonUp += MinimizeWindow_MouseLeftButtonUp;
        }

        public void UnRegistEvent()
        {
            Loaded -= MinimizeWindow_Loaded;
            MouseLeftButtonDown -= MinimizeWindow_MouseLeftButtonDown;
            MouseMove -= MinimizeWindow_MouseMove;
            MouseLeftButtonUp -= MinimizeWindow_MouseLeftButtonUp;
        }

        private void MinimizeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.HideTaskBarWindow(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            UnRegistEvent();
        }

        /// <summary>  
        /// 窗口直接激活到顶部  
        /// </summary>  
        public void ActiveWindow()
        {
            // Queued with BeginInvoke, so the call returns at once and the work runs on the
            // window's dispatcher thread. The handle is read after Show, by which point it exists.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Show();
                this.WindowState = WindowState.Normal;
                this.Activate();
                this.Focus();

                var hWnd = new WindowInteropHelper(this).Handle;

                NativeMethods.ActivateWindow(hWnd);
                NativeMethods.SetForegroundWindow(hWnd);

                // SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE | SWP_SHOWWINDOW | SWP_NOSENDCHANGING
                const uint setWindowPosFlags = 0x0001 | 0x0002 | 0x0010 | 0x0040 | 0x0400;

                NativeMethods.SetWindowPos(
                    hWnd,
                    NativeMethods.HWND_TOP,
                    0,
                    0,
                    0,
                    0,
                    setWindowPosFlags);

            }));
        }

        public void SetWindowPosition()
        {
            // On a 1920 by 1080 primary screen this gives Left 1807 and Top 967.
            Left = SystemParameters.PrimaryScreenWidth - MinimizeSize - 13;
            Top = SystemParameters.PrimaryScreenHeight - MinimizeSize - 13;
        }

        private void MinimizeWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _clickPoint = e.GetPosition(null);
        }

        private void MinimizeWindow_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                double x = e.GetPosition(null).X - _clickPoint.X;
                double y = e.GetPosition(null).Y - _clickPoint.Y;
                // A drag starts only after the pointer moves more than 10 units from the press
                // point, so small jitter during a click does not start DragMove.
                if (Math.Abs(x) > 10 || Math.Abs(y) > 10)
                {
                    DragMove();
                }
            }
        }

        private void MinimizeWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var newPoint = e.GetPosition(null);

            double deltaY = _clickPoint.Y - newPoint.Y;
            double deltaX = _clickPoint.X - newPoint.X;
            // A release within 5 units of the press point counts as a click. A movement between 5
            // and 10 units, for example 7, neither starts a drag nor counts as a click.
            if (Math.Abs(deltaY) <= 5 && Math.Abs(deltaX) <= 5)//点击
            {
                _mainWindow.SetMaximize();
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            // Clamps using a 100 unit size. For example, Left -20 becomes 0, and on a 1920 wide
            // work area Left 1900 becomes 1820. Setting Left or Top here raises another move, but
            // the new value is already within bounds.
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
            if (Top > SystemParameters.WorkArea.Height - MinimizeSize)
            {
                Top = SystemParameters.WorkArea.Height - MinimizeSize;
            }
            base.OnLocationChanged(e);
        }
    }
}
