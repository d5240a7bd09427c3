/*
 * Image button that swaps its grid background between a pressed image and a released image. It
 * raises ClickEvent only when both the press and the release happen on the control. The isDown
 * flag links the handlers: MouseDown sets it, MouseLeave clears it, and MouseUp fires the event
 * only if it is still set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

/*******************************
 * 自定义一个Button控件
 * 主要功能：
 *      按钮点击切换图片
 * 
 * *****************************/

namespace CourseToolBar.TBControl
{
    /// <summary>
    /// TBCustomButton.xaml 的交互逻辑
    /// </summary>
    public partial class TBCustomButton : UserControl
    {
        private bool isDown;
        private ImageSource _Image_down;
        private ImageSource _Image_def;
        public event MouseButtonEventHandler ClickEvent;
        public ImageSource Image_down//按下的背景
        {
            get { return _Image_down; }
            set { _Image_down = value; }
        }
        /// <summary>
        /// Setting this also repaints the background at once. Image_down, by contrast, is only read
        /// when the button is pressed.
        /// </summary>
        public ImageSource Image_def//抬起的背景
        {
            get { return _Image_def; }
            set
            {
                _Image_def = value;
                this.m_Grid.Background = new ImageBrush(_Image_def);
            }
        }
        public TBCustomButton()
        {
            InitializeComponent();
            isDown = false;
        }
        #region 事件

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
           
            // Leaving the control cancels the press, so releasing the mouse after dragging back in
            // does not count as a click.
            if (this.IsEnabled == true) this.m_Grid.Background = new ImageBrush(_Image_def);
            this.isDown = false;
        }
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
         
            this.isDown = true;

            if (this.IsEnabled == true) this.m_Grid.Background = new ImageBrush(_Image_down);
        }
        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.IsEnabled == true)
            {
                this.m_Grid.Background = new ImageBrush(_Image_def);
                // The isDown check stops a press that began outside the control from raising a
                // click.
                if (ClickEvent != null && isDown == true)
                {
                    ClickEvent(sender, e);
                }
            }
            this.isDown = false;
        }
        #endregion
    }
}
