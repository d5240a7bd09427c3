/*
 * Image button with two appearance sets, a "free" state and a "side" state that its comment
 * describes as the docked-at-edge state, each with a released and a pressed image. The isSide
 * setter paints the released image for the new state, and the mouse handlers pick the image pair
 * that matches _isSide. As in the other buttons, isDown ties MouseDown to MouseUp so ClickEvent
 * fires only for a press and release on the control, and MouseLeave cancels a pending press.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

/*******************************
 * 自定义一个Button控件
 * 主要功能：
 *      按钮高亮
 * 
 * *****************************/

namespace CourseToolBar.TBControl
{
    /// <summary>
    /// TBSideButton.xaml 的交互逻辑
    /// </summary>
    public partial class TBSideButton : UserControl
    {
        private bool isDown;
        private bool _isSide;
        private ImageSource _BGImage_free;
        private ImageSource _BGImage_side;
        private ImageSource _BGImage_free_down;
        private ImageSource _BGImage_side_down;
        public event MouseButtonEventHandler ClickEvent;
        /// <summary>
        /// The four image setters only store the value and do not repaint. Nothing changes on
        /// screen until isSide is set or the mouse interacts, so assign the images before setting
        /// isSide.
        /// </summary>
        public ImageSource BGImage_free
        {
            get { return _BGImage_free; }
            set
            {
                _BGImage_free = value;
            }
        }
        public ImageSource BGImage_side
        {
            get { return _BGImage_side; }
            set { _BGImage_side = value; }
        }
        public ImageSource BGImage_free_down
        {
            get { return _BGImage_free_down; }
            set { _BGImage_free_down = value; }
        }
        public ImageSource BGImage_side_down
        {
            get { return _BGImage_side_down; }
            set { _BGImage_side_down = value; }
        }
        //是否是靠边状态
        public Boolean isSide
        {
            get { return _isSide; }
            set
            {
                _isSide = value;
                // For example, setting isSide to true paints BGImage_side at once. The pressed
                // images are used only while the button is held down.
                if (_isSide == true)
                {
                    this.m_Grid.Background = new ImageBrush(_BGImage_side);
                }
                else
                {
                    this.m_Grid.Background = new ImageBrush(_BGImage_free);
                }
            }
        }
        public TBSideButton()
        {
            InitializeComponent();
            isDown = false;
        }

        #region 事件

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving restores the released image for the current state, so a press dragged off
            // the control does not keep the pressed look.
            if (this.IsEnabled == true)
            {
                if (_isSide == true)
                {
                    this.m_Grid.Background = new ImageBrush(_BGImage_side);
                }
                else
                {
                    this.m_Grid.Background = new ImageBrush(_BGImage_free);
                }
            }

            this.isDown = false;
        }
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // isDown is set even when the button is disabled, but MouseUp raises ClickEvent only
            // when enabled, so a disabled button never clicks.
            this.isDown = true;

            if (this.IsEnabled == true)
            {
                if (_isSide == true)
                {
                    this.m_Grid.Background = new ImageBrush(_BGImage_side_down);
                }
                else
                {
                    this.m_Grid.Background = new ImageBrush(_BGImage_free_down);
                }
            }

        }
        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.IsEnabled == true)
            {
                if (_isSide == true)
                {
                    this.m_Grid.Background = new ImageBrush(_BGImage_side);
                }
                else
                {
                    this.m_Grid.Background = new ImageBrush(_BGImage_free);
                }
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
