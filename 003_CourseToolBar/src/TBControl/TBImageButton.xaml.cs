/*
 * Toolbar tile with an icon and caption that acts as a click button in normal mode and as a
 * drag-and-drop item in edit mode. AllowDrop marks edit mode: while it is set, the mouse handlers
 * return early, so there is no press highlight and no ClickEvent. UpdateAllowDropView shows the
 * border in edit mode. For items in the "main" category that are not space items, it also shows a
 * small minus button whose click is forwarded as ClickChangeCategory. In normal mode, isDown pairs
 * MouseDown with MouseUp so ClickEvent fires only for a press and release on the tile, and
 * MouseLeave cancels a pending press.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CourseToolBar.Utils;

namespace CourseToolBar.TBControl
{
    /// <summary>
    /// TBImageButton.xaml 的交互逻辑
    /// </summary>
    public partial class TBImageButton : UserControl
    {
        #region 变量区
        private bool isDown;
        private int sort;//组件排序
        private string category = "";//组件类别
        /// <summary>
        /// The pressed background comes from the embedded btn_down bitmap. The release paths reset
        /// the background to UNSELECT_BRUSH, which is transparent.
        /// </summary>
        private Brush DOWN_BRUSH = new ImageBrush(Properties.Resources.btn_down.BitmapToImageSource());//按下背景
        private Brush SELECT_BRUSH = new SolidColorBrush(Colors.LightBlue);//被选中背景
        private Brush UNSELECT_BRUSH = new SolidColorBrush(Colors.Transparent);//未被选中背景
        private Brush DISABLED_BRUSH = new SolidColorBrush(Colors.LightGray);//禁止背景
        private readonly ImageSource CHANGECATE_IMGSRC= Properties.Resources.btn_minus.BitmapToImageSource();//改变类别按钮图片
        public event MouseButtonEventHandler ClickEvent;//点击Button事件
        public event EventHandler ClickChangeCategory;//点击改变类别
        #endregion
        #region 属性区
        public ImageSource MyImage
        {
            get { return this.m_Image.Source; }
            set { this.m_Image.Source = value; }
        }
        public string Text
        {
            get { return this.m_Text.Text; }
            set { this.m_Text.Text = value; }
        }
        public int Sort
        {
            get { return sort; }
            set { sort = value; }
        }
        /// <summary>
        /// Category is a plain stored value. Within this control it is read only by
        /// UpdateAllowDropView, to decide whether the minus button appears.
        /// </summary>
        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        /// <summary>
        /// 是否有禁拖功能，修改该属性时务必调用“UpdateAllowDropView”方法
        /// </summary>
        public bool DisAllowDrop
        {
            get;
            set;
        }
        /// <summary>
        /// 是否为空按钮，修改该属性时务必调用“UpdateAllowDropView”方法
        /// </summary>
        public bool IsSpaceItem
        {
            get;
            set;
        }

        /// <summary>
        /// Set edit mode through this property and not through AllowDrop directly, because this
        /// setter refreshes the cursor and the edit controls straight after the change.
        /// </summary>
        public bool AllowDropEx
        {
            get { return this.AllowDrop; }
            set
            {
                AllowDrop = value;
                UpdateAllowDropView();
            }
        }
        /// <summary>
        /// 刷新当前编辑控件（类别切换按钮、空按钮）的显隐
        /// </summary>
        public void UpdateAllowDropView()
        {
            // The hand cursor shows only for draggable real items. The border shows for every item
            // in edit mode, including space items. The minus button needs all three conditions:
            // AllowDrop true, category "main", and not a space item.
            this.Cursor = AllowDrop && !IsSpaceItem ? Cursors.Hand : Cursors.Arrow;
            // Hidden, unlike Collapsed, keeps the elements' layout space reserved while they are
            // invisible.
            m_Border.Visibility = AllowDrop ? Visibility.Visible : Visibility.Hidden;
            m_BtnChangeCategory.Visibility = AllowDrop && "main".Equals(category) && !IsSpaceItem? Visibility.Visible : Visibility.Hidden;
        }
        #endregion
        public TBImageButton()
        {
            InitializeComponent();
            // Both states use the same image, so the minus button shows no change when it is
            // pressed.
            m_BtnChangeCategory.Image_def = CHANGECATE_IMGSRC;//设置类内变量“类别变更按钮”的图片
            m_BtnChangeCategory.Image_down = CHANGECATE_IMGSRC;
            this.isDown = false;
            this.sort = 0;
            this.category = "";
        }

        #region 事件
        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (AllowDrop)
            {
                return;//编辑状态，不执行以下操作
            }
            if (this.IsEnabled == true) this.m_Grid.Background = UNSELECT_BRUSH;
            // isDown is cleared even when the control is disabled, so a later re-enable cannot
            // complete a stale press.
            this.isDown = false;
        }
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (AllowDrop)
            {
                return;//编辑状态，不执行以下操作
            }
            this.isDown = true;

            if (this.IsEnabled == true) this.m_Grid.Background = DOWN_BRUSH;
        }
        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (AllowDrop)
            {
                return;//编辑状态，不执行以下操作
            }
            if (this.IsEnabled == true)
            {
                this.m_Grid.Background = UNSELECT_BRUSH;//鼠标抬起--还原背景
                if (ClickEvent != null && isDown == true)//触发外部事件
                {
                    ClickEvent(sender, e);
                }
            }
            this.isDown = false;
        }

        private void M_BtnChangeCategory_OnClickEvent(object sender, MouseButtonEventArgs e)
        {
            // The sender is this tile rather than the inner button, so handlers can tell which
            // tile asked to change category.
            ClickChangeCategory?.Invoke(this, e);
        }
        #endregion
    }
}
