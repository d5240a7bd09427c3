using System.Windows.Forms;

namespace CourseToolBar.DesktopPaint
{
    /// <summary>
    /// The desktop-paint toolbar: it owns the pen and the two full-screen layers (the canvas that
    /// keeps the strokes and the half-transparent motion layer that takes the mouse). The
    /// toolbar's paint button opens the air app's pen instead, so nothing starts this today.
    /// </summary>
    public class DPWToolbar : Form
    {
        public DPBrush mBrush;
        public DPFrmMotion mDPFrmMotion;
        public DPFrmCanvas mDPFrmCanvas;

        public DPWToolbar()
        {
            TopMost = true;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Text = "画笔";
            mBrush = new DPBrush();
            // The canvas takes the motion layer from here, so the motion layer comes first.
            mDPFrmMotion = new DPFrmMotion(this);
            mDPFrmCanvas = new DPFrmCanvas(this);
            Shown += (s, e) => mDPFrmCanvas.Show();
            FormClosed += (s, e) => mDPFrmCanvas.Close();
        }
    }
}
