/*
 * A small colour-picker window. Pressing or releasing the left mouse button over m_MainColorBorder
 * samples the screen pixel under the cursor and shows it in m_ColorBorder. The button click closes
 * the window and passes the last colour through CaptureColorEvent.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalvaTor.Common.Utils;

namespace GalvaTor.Common.UI.Windows
{
    /// <summary>
    /// CaptruecolorChildWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CaptrueColorChildWindow
    {
        /// <summary>
        /// 当前颜色
        /// </summary>
        #region Private
        private Color? m_Color;
        #endregion
        /// <summary>
        /// 颜色发生改变事件
        /// </summary>
        public event Action<Color?> CaptureColorEvent;
        public CaptrueColorChildWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The window closes before the event fires, so handlers see it already closed; the
            // colour may be null if none was ever shown.
            e.Handled = true;
            this.Close();
            if (this.CaptureColorEvent != null)
                this.CaptureColorEvent(this.m_Color);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Checking e.Source limits sampling to moves over m_MainColorBorder while the left
            // button is held.
            if (e.LeftButton == MouseButtonState.Pressed &&
                 e.Source == m_MainColorBorder)
            {
                MyPoint.POINT mousepoint;
                mousepoint = new MyPoint.POINT();
                MyPoint.GetCursorPos(out mousepoint);
                System.Drawing.Color color;
                color = ScreenColor.GetPixelColor(mousepoint.X, mousepoint.Y);
                // The System.Drawing colour is copied channel by channel into a WPF Color, alpha
                // included.
                Color showColor = Color.FromArgb(color.A, color.R, color.G, color.B);
                this.ShowColor(showColor);
            }
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (e.Source != this.m_MainColorBorder)
            {
                return;
            }

            MyPoint.POINT mousepoint;
            mousepoint = new MyPoint.POINT();
            MyPoint.GetCursorPos(out mousepoint);
            System.Drawing.Color color;
            color = ScreenColor.GetPixelColor(mousepoint.X, mousepoint.Y);
            Color showColor = Color.FromArgb(color.A, color.R, color.G, color.B);
            this.ShowColor(showColor);
        }
        internal void ShowColor(Color? color)
        {
            // The colour is stored before the null check, so ShowColor(null) clears what
            // Button_Click will report while the swatch keeps its last colour.
            this.m_Color = color;
            if (color == null)
            {
                return;
            }

            this.m_ColorBorder.Background = new SolidColorBrush((Color)color);
        }
    }
}
