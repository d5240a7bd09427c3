/*
 * Gives a user control image-button behavior. A grid background switches between a default and a
 * pressed image, and a border shows hover or selected state. _isDown records a press on the
 * control, and MouseUp raises ClickEvent only while it is set. MouseLeave clears it, so pressing
 * and then leaving produces no click. Actived keeps the border shown, and the hover handlers skip
 * hiding it while the button is active.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace GalvaTor.Common.ObjectPlug.ImageEditor.Common
{
    /// <summary>
    /// ImageButton.xaml 的交互逻辑
    /// </summary>
    public partial class ImageButton : UserControl
    {
        private string _myStrColor = string.Empty;
        private bool _isDown;
        private ImageSource _imageDown;
        private ImageSource _imageDef;
        private bool _actived;
        public ImageButton()
        {
            InitializeComponent();
            _isDown = false;
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool Actived
        {
            get => _actived;
            set
            {
                _actived = value;
                // Hidden keeps the border's layout space, so toggling does not shift the control.
                m_Border.Visibility = value? Visibility.Visible : Visibility.Hidden;
            }
        }
        /// <summary>
        /// 点击
        /// </summary>
        public event MouseButtonEventHandler ClickEvent;
        /// <summary>
        /// 按下的背景图片
        /// </summary>
        public ImageSource ImageDown
        {
            get => _imageDown;
            set => _imageDown = value;
        }
        /// <summary>
        /// 默认的背景图片
        /// </summary>
        public ImageSource ImageDef
        {
            get => _imageDef;
            set
            {
                _imageDef = value;
                // Setting the default image repaints immediately, whereas ImageDown is only used
                // on the next press.
                mainGrid.Background = new ImageBrush(_imageDef);
            }
        }
        /// <summary>
        /// 选种时的背景颜色
        /// </summary>
        public string MyStrColor
        {
            get => _myStrColor;
            set
            {
                _myStrColor = value;
                // A null or empty string leaves the current border brush unchanged.
                if (string.IsNullOrEmpty(_myStrColor)) return;
                var convertFromString = ColorConverter.ConvertFromString(_myStrColor);
                if (convertFromString == null) return;
                var c = (Color)convertFromString;
                m_Border.Background = new SolidColorBrush(c);
            }
        }
        /// <summary>
        /// 图标
        /// </summary>
        public ImageSource MyImage
        {
            get => m_Image.Source;
            set => m_Image.Source = value;
        }
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // A disabled or active button keeps its border and background, but the pending press
            // is still cleared.
            if (IsEnabled&&!_actived)
            {
                m_Border.Visibility = Visibility.Hidden; //border隐藏
                mainGrid.Background = new ImageBrush(_imageDef); //修改grid的Background
            }
            _isDown = false;
        }
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The press is recorded even when disabled, but MouseUp ignores it unless IsEnabled is
            // true.
            _isDown = true;
            if (IsEnabled)
                mainGrid.Background = new ImageBrush(_imageDown);
        }
        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsEnabled && !_actived)
            {
                m_Border.Visibility = Visibility.Visible; //显示bord
            }
        }
        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsEnabled)
            {
                mainGrid.Background = new ImageBrush(_imageDef); //修改Background
                // A click needs both a recorded press and an enabled control; either way the press
                // flag is reset below.
                if (ClickEvent != null && _isDown)
                    ClickEvent(sender, e);
            }
            _isDown = false;
        }
    }
}
