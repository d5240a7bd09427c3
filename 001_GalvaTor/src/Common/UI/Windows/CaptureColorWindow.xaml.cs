/*
 * A colour-capture window that owns a CaptrueColorChildWindow. Dragging with the left button over
 * this window samples the screen pixel under the cursor, stores it in CaptureColor and mirrors it
 * in the child. When the child's button raises CaptureColorEvent, that colour replaces
 * CaptureColor and DialogResult is set to true, which closes this window.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.Utils;

namespace GalvaTor.Common.UI.Windows
{
    /// <summary>
    /// 截取颜色窗口
    /// </summary>
    public partial class CaptureColorWindow
    {
        #region Private
        private CaptrueColorChildWindow m_CaptrueColorChildWindow;

        #endregion

        public Color? CaptureColor { get; private set; }
        public CaptureColorWindow()
        {
            InitializeComponent();
            this.m_CaptrueColorChildWindow = new CaptrueColorChildWindow();
            this.m_CaptrueColorChildWindow.CaptureColorEvent += this.CaptrueColorChildWindow_CaptureColorEvent;
            // The child is shown from Loaded because WPF only accepts an Owner window that has
            // already been shown.
            this.Loaded += this.CaptureColorWindow_Loaded;
        }
        /// <summary>
        /// 当取得颜色时
        /// </summary>
        /// <param name="color"></param>
        private void CaptrueColorChildWindow_CaptureColorEvent(Color? color)
        {
            this.CaptureColor = color;
            // Setting DialogResult only works when this window was opened with ShowDialog; it
            // closes the window and makes ShowDialog return true.
            this.DialogResult = true;
        }
        /// <summary>
        /// 载入时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CaptureColorWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.m_CaptrueColorChildWindow.Owner = this;
            this.m_CaptrueColorChildWindow.Show();
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            MyPoint.POINT mousepoint;
            mousepoint = new MyPoint.POINT();
            MyPoint.GetCursorPos(out mousepoint);
            System.Drawing.Color color;
            color = ScreenColor.GetPixelColor(mousepoint.X, mousepoint.Y);
            Color showColor = Color.FromArgb(color.A, color.R, color.G, color.B);
            this.CaptureColor = showColor;
            this.m_CaptrueColorChildWindow?.ShowColor(this.CaptureColor);
        }
        /// <summary>
        /// Unlike OnMouseMove, this samples without checking the button state, so the last release
        /// over this window sets CaptureColor.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            MyPoint.POINT mousepoint;
            mousepoint = new MyPoint.POINT();
            MyPoint.GetCursorPos(out mousepoint);
            System.Drawing.Color color;
            color = ScreenColor.GetPixelColor(mousepoint.X, mousepoint.Y);
            Color showColor = Color.FromArgb(color.A, color.R, color.G, color.B);
            this.CaptureColor = showColor;
            this.m_CaptrueColorChildWindow?.ShowColor(this.CaptureColor);
        }
    }
}
