/*
 * A half-transparent, maximized, topmost overlay that turns mouse drags into strokes on the
 * canvas. A press records the start point and sets mbIsDrawing. Each move while the flag is set
 * sends the segment from the last point to the canvas's DrawLine, then makes the current point the
 * new last point, so successive moves form a connected line. Release clears the flag. While not
 * drawing, moves near the toolbar give it focus.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CourseToolBar.DesktopPaint
{
    public class DPFrmMotion : Form
    {
        private DPWToolbar mDPWToolbar;

        private Point mStartPoint;
        private bool mbIsDrawing;//是否正在画图
        private IContainer components = null;
        public DPFrmMotion(DPWToolbar toolbar)
        {
            InitializeComponent();

            mDPWToolbar = toolbar;
            
            this.Opacity = 0.5;
            this.TopMost = true;
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;

            mbIsDrawing = false;

            // Draws a 30 by 30 black circle that becomes the cursor shown over the overlay.
            Bitmap bmp = new Bitmap(30, 30);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.FillEllipse(Brushes.Black, 0, 0, 30, 30);
            }
            this.Cursor = new Cursor(bmp.GetHicon());
        }

        private void DPFrmMotion_MouseDown(object sender, MouseEventArgs e)
        {
            mStartPoint = new Point(e.X, e.Y);
            mbIsDrawing = true;
        }

        private void DPFrmMotion_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = new Point(e.X, e.Y);
            if (mbIsDrawing == true)
            {
                mDPWToolbar.mDPFrmCanvas.DrawLine(mStartPoint, p);
                // The next segment starts where this one ended, so there are no gaps between mouse
                // events.
                mStartPoint = p;
            }
            else
            {
                //鼠标移动到工具栏上
                if (p.X >= mDPWToolbar.Left - 5 && p.X <= mDPWToolbar.Left + mDPWToolbar.Width + 5
                    && p.Y >= mDPWToolbar.Top - 5 && p.Y <= mDPWToolbar.Top + mDPWToolbar.Height + 5)
                {
                    // Reached when the pointer is within 5 pixels of the toolbar's bounds; for
                    // example, Left 100 and Width 200 accept X from 95 to 305.
                    mDPWToolbar.Activate();
                    mDPWToolbar.Focus();
                }
                else
                {
                    this.Focus();
                }
            }
        }

        private void DPFrmMotion_MouseUp(object sender, MouseEventArgs e)
        {
            // Later moves only check the toolbar area until the next press.
            mbIsDrawing = false;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            { 
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DPFrmMotion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "DPFrmMotion";
            this.Text = "FrmMotion";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DPFrmMotion_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DPFrmMotion_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DPFrmMotion_MouseUp);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
