/*
 * Lets the user pick a screen region with a mouse drag or a single stylus. The constructor
 * captures the primary screen to a bitmap through the native CaptureFullScreenBmp export, then
 * wires up input handlers. Loaded adds the ScreenshotAdorner layer and resizes the window to the
 * primary screen. Down, move and up events from either device store start and end points and go
 * through DoDeviceDown, DoDeviceMove and DoDeviceUp, which pass a normalized Rect from GetRect to
 * the adorner. Each device's handlers unsubscribe after its first release.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using static System.Math;
using Point = System.Windows.Point;
using Color = System.Windows.Media.Color;

namespace GalvaTor.Screenshot
{
    /// <summary>
    /// 截屏窗口
    /// </summary>
    public partial class ScreenshotWindow
    {
        /// <summary>
        /// 截屏坐标起点
        /// </summary>
        private Point _startpointVirtual;
        /// <summary>
        /// 截屏坐标终点
        /// </summary>
        private Point _endpointVirtual;
        /// <summary>
        /// 截屏图层
        /// </summary>
        private readonly ScreenshotAdorner _screenshotAdorner;

        /// <summary>
        /// 保持一个Stylus设备，用于过滤多个触摸笔写入
        /// </summary>
        private long _isSingleFingerFlag;

        /// <summary>
        /// 查找到触摸笔DeviceId
        /// </summary>
        private long _stylusDeviceId;

        /// <summary>
        /// 使用截屏库全屏截图Dll
        /// </summary>
        /// <param name="fullPath"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        [DllImport("Util.dll", EntryPoint = "CaptureFullScreenBmp")]
        public static extern bool CaptureFullScreenBmp([MarshalAs(UnmanagedType.LPWStr)] string fullPath, int x, int y, int width, int height);
        /// <summary>
        /// 获取全屏截图
        /// </summary>
        public Bitmap FullScreenBitmap { get; private set; }


        /// <summary>
        /// StylusPoints is created on each accepted StylusDown and stays null for mouse-only input;
        /// the stylus move and up handlers use that null as a guard.
        /// </summary>
        internal StylusPointCollection StylusPoints { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScreenshotWindow()
        {
            InitializeComponent();
            // The capture runs in the constructor, before the window is shown; if it fails,
            // FullScreenBitmap stays null.
            CaptureFullScreen();
            // A brush with alpha 1 of 255 leaves the border visually clear while still giving it a
            // background that WPF hit-tests.
            MainBorder.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            MouseLeftButtonDown += ScreenshotWindow_MouseLeftButtonDown;
            MouseLeftButtonUp += ScreenshotWindow_MouseLeftButtonUp;
            MouseMove += ScreenshotWindow_MouseMove;

            // Stylus and mouse handlers are both attached; the mouse handlers skip events that
            // carry a StylusDevice, so stylus input is handled once.
            StylusDown += ScreenshotWindow_StylusDown;
            StylusMove += ScreenshotWindow_StylusMove;
            StylusUp += ScreenshotWindow_StylusUp;


            Loaded += ScreenshotWindow_Loaded;
            PreviewKeyDown += ScreenshotWindow_PreviewKeyDown;
            // The adorner is only created here; it joins the visual tree in
            // ScreenshotWindow_Loaded.
            _screenshotAdorner = new ScreenshotAdorner(this);
        }

        /// <summary>
        /// 按Esc退出截图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScreenshotWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// 截图后偏移量
        /// </summary>
        public double OffsetX { get; private set; }
        public double OffsetY { get; private set; }
        /// <summary>
        /// 加载后的处理逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScreenshotWindow_Loaded(object sender, RoutedEventArgs e)
        {
            MainGrid.Children.Add(_screenshotAdorner);
            // The offsets are computed from ActualWidth and ActualHeight before Width and Height
            // are reset below, so they measure how far the initial size exceeds the primary
            // screen, split per side; an ActualWidth of 1936 on a 1920-wide screen gives OffsetX
            // 8.
            OffsetX = (ActualWidth - SystemParameters.PrimaryScreenWidth) / 2;
            OffsetY = (ActualHeight - SystemParameters.PrimaryScreenHeight) / 2;
            // The window is switched to Normal first so the explicit Left, Top, Width and Height
            // below take effect.
            WindowState = WindowState.Normal;
            Left = 0;
            Top = 0;

            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            MainBorder.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 复制全屏幕截图
        /// </summary>
        private void CaptureFullScreen()
        {
            // The capture goes to Screenshot\cap.bmp under the application base directory; the
            // folder is created if needed, and the file is overwritten on every capture.
            var fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Screenshot");
            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }
            fullPath = Path.Combine(fullPath, "cap.bmp");
            var qWidth = (int)SystemParameters.PrimaryScreenWidth;
            var qHeigth = (int)SystemParameters.PrimaryScreenHeight;

            var isSuccess = CaptureFullScreenBmp(fullPath, 0, 0, qWidth, qHeigth);
            if (!isSuccess)
            {
                MessageBox.Show("截图失败");
                // Returning here skips reading the file after a failed capture.
                Close();
                return;
            }
            // The whole file is read into a byte array, so the Bitmap is built over a MemoryStream
            // rather than the file itself.
            var fi = new FileInfo(fullPath);
            var bytes = new byte[fi.Length];
            using (var fs = fi.OpenRead())
            {
                fs.Read(bytes, 0, Convert.ToInt32(fs.Length));
            }

            FullScreenBitmap = new Bitmap(new MemoryStream(bytes));
        }

        /// <summary>
        /// 触摸笔开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScreenshotWindow_StylusDown(object sender, StylusDownEventArgs e)
        {
            //使一个Stylus设备
            if (Interlocked.Read(ref _isSingleFingerFlag) == 0)
            {
                // Only the first stylus to touch down is accepted: its Id is stored and the flag
                // set to 1, and any other stylus returns early until StylusUp resets the flag to
                // 0.
                Interlocked.Exchange(ref _stylusDeviceId, e.StylusDevice.Id);
                Interlocked.Exchange(ref _isSingleFingerFlag, 1);
            }
            else
            {
                return;
            }

            // Capturing the stylus keeps move and up events coming to this window even if the pen
            // leaves it.
            Stylus.Capture(this);
            StylusPoints = new StylusPointCollection();
            var stylusPoints = e.GetStylusPoints(this, StylusPoints.Description);
            // Points are read in this window's coordinates, and the first point of the batch
            // becomes the selection start.
            _startpointVirtual = ((Point[])stylusPoints).First();
            DoDeviceDown();
        }

        /// <summary>
        /// 触摸笔移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScreenshotWindow_StylusMove(object sender, StylusEventArgs e)
        {
            // Moves before an accepted StylusDown, or from any stylus other than the stored Id,
            // are ignored.
            if (StylusPoints == null)
            {
                return;
            }
            if (e.StylusDevice.Id != Interlocked.Read(ref _stylusDeviceId))
            {
                return;
            }
            var stylusPoints = e.GetStylusPoints(this, StylusPoints.Description);
            StylusPoints.Add(stylusPoints);
            // Each batch is appended to StylusPoints, but only its first point becomes the current
            // end of the selection.
            _endpointVirtual = ((Point[])stylusPoints).First();
            DoDeviceMove();
        }

        /// <summary>
        /// 触摸笔弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScreenshotWindow_StylusUp(object sender, StylusEventArgs e)
        {
            if (StylusPoints == null)
            {
                return;
            }
            if (e.StylusDevice.Id != Interlocked.Read(ref _stylusDeviceId))
            {
                return;
            }
            var stylusPoints = e.GetStylusPoints(this, StylusPoints.Description);
            _endpointVirtual = ((Point[])stylusPoints).First();
            // The selection is finished before capture is released and the single-stylus flag is
            // cleared.
            DoDeviceUp();
            Stylus.Capture(null);
            //重制Stylus设备
            Interlocked.Exchange(ref _isSingleFingerFlag, 0);

            // After the first release the stylus handlers are removed, so a second pen stroke
            // cannot start a new selection in this window.
            StylusDown -= ScreenshotWindow_StylusDown;
            StylusMove -= ScreenshotWindow_StylusMove;
            StylusUp -= ScreenshotWindow_StylusUp;
        }

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScreenshotWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse events promoted from stylus input carry a StylusDevice and are skipped,
            // because the stylus handlers already processed them.
            if (e.StylusDevice != null)
            {
                return;
            }
            _startpointVirtual = Mouse.GetPosition(this);
            DoDeviceDown();
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScreenshotWindow_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.StylusDevice != null)
            {
                return;
            }
            // Moves without the left button held do not change the selection.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            _endpointVirtual = Mouse.GetPosition(this);
            DoDeviceMove();
        }

        /// <summary>
        /// 鼠标按钮弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScreenshotWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null)
            {
                return;
            }
            _endpointVirtual = Mouse.GetPosition(this);
            DoDeviceUp();
            Mouse.Capture(null);

            // As with the stylus, the mouse handlers are detached after the first release, so the
            // window yields one selection.
            MouseLeftButtonDown -= ScreenshotWindow_MouseLeftButtonDown;
            MouseLeftButtonUp -= ScreenshotWindow_MouseLeftButtonUp;
            MouseMove -= ScreenshotWindow_MouseMove;
        }

        /// <summary>
        /// 触摸笔、鼠标按钮按下事件
        /// </summary>
        private void DoDeviceDown()
        {
            TipGrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 触摸笔、鼠标移动事件
        /// </summary>
        private void DoDeviceMove()
        {
            // While dragging, the adorner is refreshed on each move with the current normalized
            // rectangle and false as its second argument; DoDeviceUp passes true.
            _screenshotAdorner.ShowScreenshot(GetRect(_startpointVirtual, _endpointVirtual), false);
        }

        /// <summary>
        /// 触摸笔、鼠标弹起事件
        /// </summary>
        private void DoDeviceUp()
        {
            var height = _startpointVirtual.Y - _endpointVirtual.Y;
            var width = _startpointVirtual.X - _endpointVirtual.X;
            // A press and release within 5 units on both axes counts as a click and selects the
            // whole work area; start (100,100) and end (103,98) give width -3 and height 2, both
            // within 5.
            if (Abs(height) <= 5 && Abs(width) <= 5)
            {
                // This full-area rectangle uses SystemParameters.WorkArea, not the primary screen
                // size used elsewhere in this window.
                _screenshotAdorner.ShowScreenshot(new Rect(0, 0, SystemParameters.WorkArea.Width,
                                SystemParameters.WorkArea.Height), true);
            }
            else
            {
                _screenshotAdorner.ShowScreenshot(GetRect(_startpointVirtual, _endpointVirtual), true);
            }
            // The menu panel is turned on only after release, once the final rectangle has been
            // passed to the adorner.
            _screenshotAdorner.IsShowMenuPanel = true;
        }

        /// <summary>
        /// 鼠标横纵向移动截图区域
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        private Rect GetRect(Point startPoint, Point endPoint)
        {
            var rect = new Rect { };
            // The branches choose the location from the two points' coordinates; start (100,50)
            // and end (40,80) hit this first branch and give location (40,50), width 60, height
            // 30.
            if (startPoint.X > endPoint.X && startPoint.Y < endPoint.Y)
            {
                rect.Location = new Point(endPoint.X, startPoint.Y);
            }
            else if (startPoint.X < endPoint.X && startPoint.Y > endPoint.Y)
            {
                rect.Location = new Point(startPoint.X, endPoint.Y);
            }
            else if (startPoint.X > endPoint.X && startPoint.Y > endPoint.Y)
            {
                rect.Location = endPoint;
            }
            else
            {
                // Any case not matched above, including equal X or equal Y, uses startPoint as the
                // location.
                rect.Location = startPoint;
            }

            rect.Width = Abs(startPoint.X - endPoint.X);
            rect.Height = Abs(startPoint.Y - endPoint.Y);

            // A selection that is flat on one axis gets size 1 on that axis; start (10,20) and end
            // (10,50) give width 0 and height 30, and the width becomes 1. When both sizes are 0,
            // the rectangle is left empty.
            if (Abs(rect.Width) > 0 || Abs(rect.Height) > 0)
            {
                if (Abs(rect.Width) <= 0)
                    rect.Width = 1;
                else if (Abs(rect.Height) <= 0)
                    rect.Height = 1;
            }
            return rect;
        }
    }
}
