/*
 * Hosts the screen brush window. It creates its BrushModel and forwards every key press to the
 * shared event pool as a HotKeyEventArgs. On Windows versions whose major number is 5, it keeps
 * pushing the window to the top of the z-order. Once Loaded fires, StartTopMost may start a
 * background thread whose endless loop sends a SetWindowPos call to the UI dispatcher every two
 * seconds.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Threading;
using GalvaTor.Common.Utils.Log;
using GalvaTor.Common.IPlug.Events;
using GalvaTor.Common.Utils.Communicate;
namespace GalvaTor.ScreenBrush
{
    /// <summary>
    /// BrushWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BrushWindow : Window
    {
        internal BrushModel Model
        {
            get;
            private set;
        }

        public BrushWindow()
        {
            InitializeComponent();
            // The model is created after InitializeComponent, so the window's XAML content already
            // exists when the model receives this window.
            Model = new BrushModel(this);
            // Top-most handling waits for Loaded because WindowInteropHelper.Handle stays zero
            // until the window's native handle exists.
            this.Loaded += BrushWindow_Loaded;
            this.KeyDown += BrushWindow_KeyDown;
        }

        private void BrushWindow_Loaded(object sender, RoutedEventArgs e)
        {
            StartTopMost();
        }

        /// <summary>
        /// Keys pressed on the screen pen are raised as the hot key event, which the page's
        /// InkPanel handles (delete, select all, copy, paste).
        /// </summary>
        private void BrushWindow_KeyDown(object sender, KeyEventArgs e)
        {
            EventPool.Instance.DoEvent(HotKeyEventArgs.EVENT_ID, this, new HotKeyEventArgs(e));
        }

        private void StartTopMost()
        {
            try
            {
                // A thread is started only when the OS major version is 5; on any other version
                // nothing is done here.
                if (Environment.OSVersion.Version.Major == 5)
                {
                    Thread getTopMostThread = new Thread(new ThreadStart(SetTopMost));
                    // As a background thread it does not keep the process alive once the
                    // foreground threads end, which matters because its loop never exits.
                    getTopMostThread.IsBackground = true;
                    getTopMostThread.Start();
                }
            }
            catch (Exception ex)
            {
                // A failure to start the thread is logged and swallowed, so loading the window
                // carries on.
                BrushLogHelper.Instance.WriteLog(LogLevel.Error, "TopMost thread start error:", ex);
            }
        }
        private void SetTopMost()
        {
            while (true)
            {
                // Invoke runs the call on the window's UI thread and blocks this thread until it
                // finishes, since the window and its handle belong to that thread.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    WindowInteropHelper wndHelper = new WindowInteropHelper(this);
                    // With SWP_NOSIZE and SWP_NOMOVE the zero position and size are ignored, so
                    // only the z-order changes. The window moves to HWND_TOP without activation,
                    // and SWP_NOSENDCHANGING skips the WM_WINDOWPOSCHANGING message.
                    SetWindowPos(wndHelper.Handle, HWND_TOP, 0, 0, 0, 0, TOPMOST_FLAGS | SWP_NOSENDCHANGING);
                }));
                // Repeats every 2000 ms for the life of the process.
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Win32 SetWindowPos flag values, meant to be combined bitwise.
        /// </summary>
        private const UInt32 SWP_NOSIZE = 0x0001;
        private const UInt32 SWP_NOMOVE = 0x0002;
        private const UInt32 SWP_NOZORDER = 0x0004;
        private const UInt32 SWP_NOREDRAW = 0x0008;
        private const UInt32 SWP_NOACTIVATE = 0x0010;

        private const UInt32 SWP_FRAMECHANGED = 0x0020;
        private const UInt32 SWP_SHOWWINDOW = 0x0040;
        private const UInt32 SWP_HIDEWINDOW = 0x0080;
        private const UInt32 SWP_NOCOPYBITS = 0x0100;
        private const UInt32 SWP_NOOWNERZORDER = 0x0200;
        private const UInt32 SWP_NOSENDCHANGING = 0x0400;

        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private static readonly IntPtr HWND_TOP = new IntPtr(0);

        /// <summary>
        /// 0x0001 | 0x0002 | 0x0010 | 0x0040 = 0x0053; with SWP_NOSENDCHANGING added, SetTopMost
        /// passes 0x0453.
        /// </summary>
        private const UInt32 TOPMOST_FLAGS = SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE | SWP_SHOWWINDOW;

        /// <summary>
        /// Win32 SetWindowPos imported from user32; hWndInsertAfter takes one of the HWND_ values
        /// above.
        /// </summary>
        [DllImport("user32.dll ", CallingConvention = CallingConvention.StdCall)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
                int x, int y, int cx, int cy, uint uFlags);
    }
}
