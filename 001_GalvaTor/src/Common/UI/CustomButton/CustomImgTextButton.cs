/*
 * Extends the image button with a text caption whose content, colour, height and margin are
 * dependency properties. The constructor picks one of several template dictionaries by button type
 * and sets a new SelectParam as the DataContext, which is also exposed through SelectParam. The
 * Select/UnSelect overloads set text and border colours, then delegate to the base overloads,
 * which set backgrounds, borders or the image and switch IsSelected.
 */
using GalvaTor.Common.Utils;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace GalvaTor.Common.UI.CustomButton
{
    /// <summary>
    /// 带选择状态与展开功能图片按钮
    /// </summary>
    public class CustomImgTextButton : CustomImgButton
    {
        #region Field
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string),
            typeof(CustomImgTextButton), new PropertyMetadata(null));
        /// <summary>
        /// Text is white until a caller or a Select/UnSelect overload sets another brush.
        /// </summary>
        public static readonly DependencyProperty TextForegroundProperty =
            DependencyProperty.Register("TextForeground", typeof(Brush), typeof(CustomImgTextButton),
            new PropertyMetadata(Brushes.White));
        public static readonly DependencyProperty TextHeightProperty =
            DependencyProperty.Register("TextHeight", typeof(double), typeof(CustomImgTextButton),
            new PropertyMetadata(24d));
        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.Register("TextMargin", typeof(Thickness), typeof(CustomImgTextButton),
            new PropertyMetadata(new Thickness(0)));
        /// <summary>
        /// The same instance becomes the DataContext, so its property changes are seen by bindings
        /// resolved against this button's DataContext.
        /// </summary>
        SelectParam param;
        #endregion
        #region Properties
        /// <summary>
        /// 按钮文字
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }
        /// <summary>
        /// 文字颜色
        /// </summary>
        public Brush TextForeground
        {
            get { return (Brush)GetValue(TextForegroundProperty); }
            set
            {
                SetValue(TextForegroundProperty, value);
            }
        }
        /// <summary>
        /// 文字高度
        /// </summary>
        public double TextHeight
        {
            get { return (double)GetValue(TextHeightProperty); }
            set { SetValue(TextHeightProperty, value); }
        }
        /// <summary>
        /// 文字边距
        /// </summary>
        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }
        public SelectParam SelectParam
        {
            get { return param; }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type">按钮样式类型</param>
        public CustomImgTextButton(ImgTextButtonType type)
        {
            // No base constructor is named, so the parameterless base constructor runs first: it
            // loads the default image-button template and clears Background, BorderBrush and
            // BorderThickness. The assignment below then replaces that template.
            const string TEMPLATE_KEY = "CustomImgTextButton";
            string uri = "pack://application:,,,/GalvaTor;component/Common/UI/CustomButton/CustomImgTextButton.xaml";
            // Any type not listed uses the plain CustomImgTextButton template.
            switch (type)
            {
                case ImgTextButtonType.Plug:
                    uri = "pack://application:,,,/GalvaTor;component/Common/UI/CustomButton/CustomImgTextButton_Plug.xaml";
                    break;
                case ImgTextButtonType.MainMenu:
                    uri = "pack://application:,,,/GalvaTor;component/Common/UI/CustomButton/CustomImgTextButton_MainMenu.xaml";
                    break;
                case ImgTextButtonType.MainPanel:
                    uri = "pack://application:,,,/GalvaTor;component/Common/UI/CustomButton/CustomImgTextButton_MainPanel.xaml";
                    break;
                case ImgTextButtonType.Controller:
                    uri = "pack://application:,,,/GalvaTor;component/Common/UI/CustomButton/CustomImgTextButton_Controller.xaml";
                    break;
                case ImgTextButtonType.LayerPanel:
                    uri = "pack://application:,,,/GalvaTor;component/Common/UI/CustomButton/CustomImgTextButton_LayerPanel.xaml";
                    break;
                case ImgTextButtonType.InkColorButton:
                    uri = "pack://application:,,,/GalvaTor;component/Common/UI/CustomButton/CustomImgTextButton_InkColorButton.xaml";
                    break;
                default:
                    break;
            }
            SetValue(System.Windows.Controls.Control.TemplateProperty, new ResourceDictionary() { Source = new Uri(uri) }[TEMPLATE_KEY]);
            param = new SelectParam();
            // Overrides any DataContext inherited from the parent for this button and its
            // template.
            DataContext = param;
        }

        #endregion
        #region Override
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Uses the same grid name and padding mapping as the base class; m_IsSetPadding stops
            // the padding from being applied twice.
            m_MainGrid = GetTemplateChild("m_MainGrid") as Grid;
            if (m_MainGrid != null && !m_IsSetPadding)
            {
                if (Padding.HasValue)
                {
                    Thickness thickness = Padding.Value;
                    m_MainGrid.ColumnDefinitions[0].Width = new GridLength(thickness.Left);
                    m_MainGrid.ColumnDefinitions[2].Width = new GridLength(thickness.Right);
                    m_MainGrid.RowDefinitions[0].Height = new GridLength(thickness.Top);
                    m_MainGrid.RowDefinitions[2].Height = new GridLength(thickness.Bottom);
                    m_IsSetPadding = true;
                }
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// 设置文字颜色，背景并显示为选择状态
        /// </summary>
        /// <param name="textForeground">被选中时的文字颜色</param>
        /// <param name="background">被选中时的背景</param>
        public void Select(Brush textForeground, Brush background, Brush borderBrush)
        {
            // Border and text colour are set first; the base Select(Brush) then sets Background
            // and IsSelected.
            BorderBrush = borderBrush;
            TextForeground = textForeground;
            this.Select(background);
        }
        /// <summary>
        /// 设置文字颜色，背景并显示为非选择状态
        /// </summary>
        /// <param name="textForeground">未被选中时的文字颜色</param>
        /// <param name="background">未被选中时的背景</param>
        public void UnSelect(Brush textForeground, Brush background, Brush borderBrush)
        {
            BorderBrush = borderBrush;
            TextForeground = textForeground;
            this.UnSelect(background);
        }
        /// <summary>
        /// 设置文字颜色，背景并显示为选择状态
        /// </summary>
        /// <param name="textForeground">被选中时的文字颜色</param>
        /// <param name="background">被选中时的背景</param>
        public void Select(Brush textForeground, Brush background)
        {
            TextForeground = textForeground;
            this.Select(background);
        }
        /// <summary>
        /// 设置文字颜色，背景并显示为非选择状态
        /// </summary>
        /// <param name="textForeground">未被选中时的文字颜色</param>
        /// <param name="background">未被选中时的背景</param>
        public void UnSelect(Brush textForeground, Brush background)
        {
            TextForeground = textForeground;
            this.UnSelect(background);
        }
        /// <summary>
        /// 设置文字颜色，背景并显示为选择状态
        /// </summary>
        public void Select(Brush textForeground, Brush childBackground, string imgPath)
        {
            TextForeground = textForeground;
            // Delegates to the base overload that sets ChildBackground, reloads the image through
            // ImagePath and sets IsSelected.
            this.Select(childBackground, imgPath);
        }
        /// <summary>
        /// 设置文字颜色，背景并显示为非选择状态
        /// </summary>
        public void UnSelect(Brush textForeground, Brush childBackground, string imgPath)
        {
            TextForeground = textForeground;
            this.UnSelect(childBackground, imgPath);
        }
        public void Select(Brush textForeground, Brush childBackground, Brush childBorderBrush, string imgPath)
        {
            // Adds the child border colour, then reuses the three-argument overload, so the chain
            // ends in the base Select(Brush, string).
            ChildBorderBrush = childBorderBrush;
            this.Select(textForeground, childBackground, imgPath);
        }
        public void UnSelect(Brush textForeground, Brush childBackground, Brush childBorderBrush, string imgPath)
        {
            // Mirrors the Select overload above, ending in the base UnSelect(Brush, string), which
            // clears IsSelected.
            ChildBorderBrush = childBorderBrush;
            this.UnSelect(textForeground, childBackground, imgPath);
        }
        #endregion
    }
}
