/*
 * Keeps freehand strokes in an off-screen bitmap and shows them on a borderless, maximized,
 * topmost form whose white pixels are made transparent through TransparencyKey. The constructor
 * takes the motion form from the toolbar, makes itself that form's owner, and shows it on top.
 * Each DrawLine call draws one segment into the bitmap, then copies only that segment's padded
 * bounding box to the window. The Paint handler redraws invalidated areas from the same bitmap.
 * The mbisEraser flag is set in DrawLine and read in Paint to decide whether eraser-coloured
 * pixels become transparent.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CourseCommon.Utils;

namespace CourseToolBar.DesktopPaint
{
    public class DPFrmCanvas : Form
    {
        //动作窗体
        private DPFrmMotion mDPFrmMotion;

        //画图工具栏窗体
        private DPWToolbar mDPWToolbar;

        //画布
        private Graphics mGraphics = null;

        //图片操作类（用于缓存）
        private Graphics mBMPGraphics = null;

        //缓存图片
        private Bitmap mBitmap = null;

        //当前画笔的颜色是否为Global.ERASER_COLOR
        private bool mbisEraser;

        private IContainer components = null;
        public DPFrmCanvas(DPWToolbar toolbar)
        {
            InitializeComponent();

            mDPWToolbar = toolbar;
            mDPFrmMotion = mDPWToolbar.mDPFrmMotion;

            this.TopMost = true;
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;

            mDPFrmMotion.Owner = this;
            mDPFrmMotion.Dock = DockStyle.Fill;
            mDPFrmMotion.Show();
            mDPFrmMotion.BringToFront();

            // Sized to the virtual screen, which spans all monitors, so that every point on the
            // screen falls inside the bitmap.
            mBitmap = new Bitmap(SystemInformation.VirtualScreen.Width, SystemInformation.VirtualScreen.Height);
            mBMPGraphics = Graphics.FromImage(mBitmap);
            mGraphics = this.CreateGraphics();

            mGraphics.SmoothingMode =
                System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        }

        //画出两点之间的线段
        public void DrawLine(Point oldP, Point currentP)
        {
            // Stored in a field so the Paint handler, which Invalidate triggers below, knows the
            // last stroke was an eraser stroke.
            mbisEraser = mDPWToolbar.mBrush.color == Global.ERASER_COLOR;
            using (Graphics g = Graphics.FromImage(mBitmap))
            {
                g.DrawLine(mDPWToolbar.mBrush.pen, oldP, currentP);//画点与点之间的连线
                // The box is the segment's extent grown by the brush size on every side, so that
                // it covers the pen's width. For example, (10,20) to (4,30) with size 3 gives x=4,
                // y=20, width=6 and height=10, so rect becomes (1,17,12,16).
                int x = (oldP.X > currentP.X) ? currentP.X : oldP.X;
                int y = (oldP.Y > currentP.Y) ? currentP.Y : oldP.Y;
                int tx = oldP.X - currentP.X;
                int ty = oldP.Y - currentP.Y;
                int width = (tx < 0) ? -tx : tx;
                int height = (ty < 0) ? -ty : ty;
                int r = mDPWToolbar.mBrush.size;//当前画笔大小
                Rectangle rect = new Rectangle(x - r, y - r, width + r * 2, height + r * 2);

                // Erasing needs a full Paint pass, where eraser-coloured pixels are turned
                // transparent; the direct copy below cannot do that.
                if (mbisEraser)
                {
                    //修改透明背景（擦除后透明背景会变色）
                    this.Invalidate(rect);
                }

                //设置mGraphics的Clip属性，rect设置为剪切区域
                mGraphics.Clip = new Region(rect);
                // Copies the same rectangle from the bitmap to the window, so screen and bitmap
                // coordinates match one to one.
                mGraphics.DrawImage(mBitmap, rect, rect, GraphicsUnit.Pixel);
            }
        }

        private void DPFrmCanvas_Paint(object sender, PaintEventArgs e)
        {
            if (mbisEraser)
            {
                // Applies to the whole bitmap, not just the clip rectangle, on every repaint while
                // the eraser is active.
                mBitmap.MakeTransparent(Global.ERASER_COLOR);
            }

            //矩形中的图片显示到窗口中
            e.Graphics.DrawImage(mBitmap, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
        }

        //设置（去除）缓存图片中的橡皮擦的颜色
        private void makeBmpTransp(ref Bitmap bmp, Rectangle rect)
        {
            // Scans every pixel in rect and replaces exact eraser-colour matches with fully
            // transparent black. Rect must lie inside bmp, because GetPixel throws for coordinates
            // outside it.
            for (int x = rect.X; x < rect.Right; x++)
            {
                for (int y = rect.Y; y < rect.Bottom; y++)
                {
                    if (bmp.GetPixel(x, y) == Global.ERASER_COLOR)
                    {
                        bmp.SetPixel(x, y, Color.FromArgb(0, 0, 0, 0));
                    }
                }
            }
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
            // DPFrmCanvas
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "DPFrmCanvas";
            this.Text = "FrmCanvas";
            this.TransparencyKey = System.Drawing.Color.White;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DPFrmCanvas_Paint);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
