/*
 * An image button that keeps a selected state, fits its image to the button's size, and can host
 * one extra element, Child, as its own visual child outside the template. The constructors load
 * the control template from a resource dictionary chosen by button type. OnApplyTemplate then
 * finds the template grid named m_MainGrid, so that Padding can size its outer rows and columns.
 * The Select/UnSelect overloads set brushes, borders or the image and switch IsSelected. ShowChild
 * arranges Child next to the button in a chosen direction, and HideChild or BeginHideChild
 * collapse it to an empty rectangle.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Threading;
using GalvaTor.Common.Utils;

namespace GalvaTor.Common.UI.CustomButton
{
    /// <summary>
    /// 带选择状态与展开功能图片按钮
    /// </summary>
    public class CustomImgButton : Button
    {
        #region Field

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(CustomImgButton), new PropertyMetadata(new CornerRadius(0)));
        public static readonly DependencyProperty BitmapSourceProperty = DependencyProperty.Register("BitmapSource",
            typeof(BitmapSource), typeof(CustomImgButton), new PropertyMetadata(null));
        /// <summary>
        /// A NaN default means no image size has been computed yet; the BitmapSource setter
        /// replaces it when it gets a non-null source.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(CustomImgButton),new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(CustomImgButton), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty ImageMarginProperty =
            DependencyProperty.Register("ImageMargin", typeof(Thickness), typeof(CustomImgButton),
            new PropertyMetadata(new Thickness(0)));
        public static readonly DependencyProperty ChildBackgroundProperty =
            DependencyProperty.Register("ChildBackground", typeof(Brush), typeof(CustomImgButton),
            new PropertyMetadata(null));
        public static readonly DependencyProperty ChildCornerRadiusProperty = DependencyProperty.Register("ChildCornerRadius",
            typeof(CornerRadius), typeof(CustomImgButton), new PropertyMetadata(new CornerRadius(0)));
        public static readonly DependencyProperty ChildBorderThicknessProperty = DependencyProperty.Register("ChildBorderThickness",
            typeof(Thickness), typeof(CustomImgButton), new PropertyMetadata(new Thickness(0)));
        public static readonly DependencyProperty ChildBorderBrushProperty =
            DependencyProperty.Register("ChildBorderBrush", typeof(Brush), typeof(CustomImgButton),
            new PropertyMetadata(null));
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(CustomImgButton),
            new PropertyMetadata(null));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool),
            typeof(CustomImgButton), new PropertyMetadata(false));
        public static readonly DependencyProperty IsShowChildProperty =
            DependencyProperty.Register("IsShowChild", typeof(bool), typeof(CustomImgButton),
            new PropertyMetadata(false));
        /// <summary>
        /// Set once Padding has been applied to m_MainGrid. After that, neither the Padding setter
        /// nor OnApplyTemplate touches the grid again, so a later Padding value is stored but not
        /// applied.
        /// </summary>
        protected bool m_IsSetPadding;
        /// <summary>
        /// Null means no padding was requested, and the grid's outer rows and columns keep the
        /// sizes from the template.
        /// </summary>
        protected Thickness? m_Padding = null;
        /// <summary>
        /// Found in OnApplyTemplate. It stays null until the template is applied, or if the
        /// template has no element named m_MainGrid.
        /// </summary>
        protected Grid m_MainGrid;
        /// <summary>
        /// Holds Child as an extra visual child of this button; VisualChildrenCount and
        /// GetVisualChild expose it after the template's own children.
        /// </summary>
        protected VisualCollection m_VisualCollection;
        protected FrameworkElement m_Child;
        #endregion
        #region Properties
        /// <summary>
        /// 圆角边设置
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// 图片源
        /// </summary>
        public BitmapSource BitmapSource
        {
            get { return (BitmapSource)GetValue(BitmapSourceProperty); }
            // Only assignments through this CLR property also size the image; values set by
            // binding or SetValue skip this logic. Each dimension is the pixel size, capped by the
            // button's Width or Height. For example, a 64×32 image on a 48×48 button gives
            // ImageWidth 48 and ImageHeight 32.
            set
            {
                SetValue(BitmapSourceProperty, value);
                // A null source is stored, but the previous ImageWidth and ImageHeight stay as
                // they were.
                if (value == null)
                    return;
                // If Width is unset (NaN), the comparison is false, so the full pixel width is
                // used; the same holds for Height below.
                if (value.PixelWidth > this.Width)
                    ImageWidth = this.Width;
                else
                    ImageWidth = value.PixelWidth;
                if (value.PixelHeight > this.Height)
                    ImageHeight = this.Height;
                else
                    ImageHeight = value.PixelHeight;
            }
        }
        /// <summary>
        /// 图片宽
        /// </summary>
        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }
        /// <summary>
        /// 图片高
        /// </summary>
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }
        /// <summary>
        /// 图片边距
        /// </summary>
        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }
        /// <summary>
        /// 子级（展开部分）背景设置
        /// </summary>
        public Brush ChildBackground
        {
            get { return (Brush)GetValue(ChildBackgroundProperty); }
            set { SetValue(ChildBackgroundProperty, value); }
        }
        /// <summary>
        /// 子级（展开部分）圆角边设置
        /// </summary>
        public CornerRadius ChildCornerRadius
        {
            get { return (CornerRadius)GetValue(ChildCornerRadiusProperty); }
            set { SetValue(ChildCornerRadiusProperty, value); }
        }
        /// <summary>
        /// 子级（展开部分）边框厚度设置
        /// </summary>
        public Thickness ChildBorderThickness
        {
            get { return (Thickness)GetValue(ChildBorderThicknessProperty); }
            set { SetValue(ChildBorderThicknessProperty, value); }
        }
        /// <summary>
        /// 子级（展开部分）边框颜色设置
        /// </summary>
        public Brush ChildBorderBrush
        {
            get { return (Brush)GetValue(ChildBorderBrushProperty); }
            set { SetValue(ChildBorderBrushProperty, value); }
        }
        string m_ImagePath = string.Empty;
        /// <summary>
        /// 图片源路径
        /// </summary>
        public string ImagePath
        {
            get { return m_ImagePath; }
            set
            {
                m_ImagePath = value;
                // The path goes through DataConverter.LoadImage and then the BitmapSource setter,
                // so a newly loaded image is also fitted to the button.
                BitmapSource = DataConverter.LoadImage(value);
            }
        }
        /// <summary>
        /// 边距设置
        /// </summary>
        public Thickness? Padding
        {
            get { return m_Padding; }
            set
            {
                m_Padding = value;
                // Applies only when the template is already applied and no padding has been
                // applied before; otherwise the value waits in m_Padding for OnApplyTemplate.
                // Columns 0 and 2 and rows 0 and 2 of m_MainGrid serve as left/right and
                // top/bottom margins, so the grid needs at least three of each. For example,
                // Thickness(4,2,4,2) makes columns 0 and 2 four wide and rows 0 and 2 two high.
                if (m_MainGrid != null && !m_IsSetPadding && value.HasValue)
                {
                    Thickness thickness = value.Value;
                    m_MainGrid.ColumnDefinitions[0].Width = new GridLength(thickness.Left);
                    m_MainGrid.ColumnDefinitions[2].Width = new GridLength(thickness.Right);
                    m_MainGrid.RowDefinitions[0].Height = new GridLength(thickness.Top);
                    m_MainGrid.RowDefinitions[2].Height = new GridLength(thickness.Bottom);
                    m_IsSetPadding = true;
                }
            }
        }
        /// <summary>
        /// 是否被选择了
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            // Only code in this assembly can change the flag; in this file it is set by the
            // Select/UnSelect family.
            internal set { SetValue(IsSelectedProperty, value); }
        }
        public bool IsShowChild
        {
            get { return (bool)GetValue(IsShowChildProperty); }
            // Changed by ShowChild, HideChild and BeginHideChild.
            internal set { SetValue(IsShowChildProperty, value); }
        }
        /// <summary>
        /// 展开部分（子级）
        /// </summary>
        public FrameworkElement Child
        {
            get { return m_Child; }
            set
            {
                m_Child = value;
                // m_Child is updated before this check. Re-assigning the element already held
                // returns early. Otherwise the collection is emptied first, so there is at most
                // one extra visual child, and assigning null removes the current one.
                if (m_VisualCollection.Contains(value))
                    return;
                m_VisualCollection.Clear();
                if (value != null)
                    m_VisualCollection.Add(value);
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Every dictionary used for the template is indexed with TEMPLATE_KEY, so each one must
        /// define its template under that key.
        /// </summary>
        private const string TEMPLATE_URI = "pack://application:,,,/GalvaTor;component/Common/UI/CustomButton/CustomImgButton.xaml";
        private const string TEMPLATE_KEY = "CustomImgButton";
        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomImgButton()
        {
            // Created first because the Child setter and the visual-child overrides rely on this
            // collection.
            m_VisualCollection = new VisualCollection(this);
            // A new dictionary is loaded on each construction, and its entry is assigned straight
            // to Template.
            SetValue(System.Windows.Controls.Control.TemplateProperty, new ResourceDictionary() { Source = new Uri(TEMPLATE_URI) }[TEMPLATE_KEY]);
            // The button starts with no background or border; the Select/UnSelect methods supply
            // the background later.
            Background = null;
            BorderBrush = null;
            BorderThickness = new Thickness(0);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="buttonType">按钮样式类型</param>
        public CustomImgButton(ImgButtonType buttonType)
        {
            m_VisualCollection = new VisualCollection(this);
            string uri = TEMPLATE_URI;
            // Any button type other than InkPlug falls back to the default template.
            switch (buttonType)
            {
                case ImgButtonType.InkPlug:
                    uri = "pack://application:,,,/GalvaTor;component/Common/UI/CustomButton/CustomImgButton_InkPlug.xaml";
                    break;
                default:
                    break;
            }
            SetValue(System.Windows.Controls.Control.TemplateProperty, new ResourceDictionary() { Source = new Uri(uri) }[TEMPLATE_KEY]);
            Background = null;
            BorderBrush = null;
            BorderThickness = new Thickness(0);
        }
        #endregion
        #region Override
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Applies a Padding that was assigned before the template existed, using the same row
            // and column mapping as the Padding setter.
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
        #region Public Methods
        /// <summary>
        /// 设置背景并显示为选择状态
        /// </summary>
        /// <param name="background">被选中时的背景</param>
        public void Select(Brush background)
        {
            Background = background;
            IsSelected = true;
        }
        /// <summary>
        /// 设置背景并显示为非选择状态
        /// </summary>
        /// <param name="background">非被选中时的背景</param>
        public void UnSelect(Brush background)
        {
            Background = background;
            IsSelected = false;
        }
        /// <summary>
        /// 设置子级背景并显示为选择状态
        /// </summary>
        /// <param name="background">被选中时的子级背景</param>
        public void SelectChild(Brush background)
        {
            ChildBackground = background;
            // Uses the same IsSelected flag as Select; there is no separate flag for selecting the
            // child.
            IsSelected = true;
        }
        /// <summary>
        /// 设置子级背景并显示为非选择状态
        /// </summary>
        /// <param name="background">非被选中时的子级背景</param>
        public void UnSelectChild(Brush background)
        {
            ChildBackground = background;
            IsSelected = false;
        }
        /// <summary>
        /// 设置子级背景与边框并显示为选择状态
        /// </summary>
        public void Select(Brush childBackground, Thickness childThickness)
        {
            ChildBackground = childBackground;
            ChildBorderThickness = childThickness;
            IsSelected = true;
        }
        /// <summary>
        /// 设置子级背景与边框并显示为非选择状态
        /// </summary>
        public void UnSelect(Brush childBackground, Thickness childThickness)
        {
            ChildBackground = childBackground;
            ChildBorderThickness = childThickness;
            IsSelected = false;
        }
        /// <summary>
        /// 设置子级背景并显示为选择状态
        /// </summary>
        public void Select(Brush childBackground, string imgPath)
        {
            ChildBackground = childBackground;
            // Assigning ImagePath reloads and refits the image, so a different picture can mark
            // the selected state.
            ImagePath = imgPath;
            IsSelected = true;
        }
        /// <summary>
        /// 设置子级背景并显示为非选择状态
        /// </summary>
        public void UnSelect(Brush childBackground, string imgPath)
        {
            ChildBackground = childBackground;
            ImagePath = imgPath;
            IsSelected = false;
        }
        /// <summary>
        /// 显示子级区域
        /// </summary>
        /// <param name="showDirection">显示方向</param>
        /// <param name="padding">面板与父级之间的边距</param>
        public virtual void ShowChild(ShowDirection showDirection, Thickness padding)
        {
            // Without a Child, nothing is arranged and IsShowChild keeps its value.
            if (Child == null)
                return;
            // Child is placed in this button's coordinates using the explicit Width and Height of
            // both elements. BottomTop puts it above, with its top at padding.Top − Child.Height.
            // TopBottom puts it below, with its top at Height + padding.Top. LeftRight puts it to
            // the right at Width + padding.Left, and RightLeft to the left at padding.Left −
            // Child.Width. For example, Height 40, padding.Top 2 and a 100×60 child give TopBottom
            // the rectangle (padding.Left, 42, 100, 60). Any other direction arranges an empty
            // rectangle.
            Rect r = new Rect(0, 0, 0, 0);
            switch (showDirection)
            {
                case ShowDirection.BottomTop:
                    r = new Rect((int)(0 + padding.Left), (int)(padding.Top - Child.Height), Child.Width, Child.Height);
                    break;
                case ShowDirection.LeftRight:
                    r = new Rect((int)(this.Width + padding.Left), 0 + padding.Top, Child.Width, Child.Height);
                    break;
                case ShowDirection.RightLeft:
                    r = new Rect((int)(-Child.Width + padding.Left), (int)(0 + padding.Top), Child.Width, Child.Height);
                    break;
                case ShowDirection.TopBottom:
                    r = new Rect((int)(0 + padding.Left), (int)(padding.Top + this.Height), Child.Width, Child.Height);
                    break;
            }
            Child.Arrange(r);
            IsShowChild = true;
        }
        /// <summary>
        /// 隐藏子级区域
        /// </summary>
        public virtual void HideChild()
        {
            // Arranging to an empty rectangle at the origin collapses Child; IsShowChild is
            // cleared even when there is no Child.
            if (Child != null)
            {
                Child.Arrange(new Rect(0, 0, 0, 0));
            }
            IsShowChild = false;
        }
        /// <summary>
        /// 隐藏子级区域（异步）
        /// </summary>
        public virtual void BeginHideChild(Action complete)
        {
            // Child is captured as the work-item state at call time. The collapse and the
            // IsShowChild reset run on that element's dispatcher. The pool thread then waits 100
            // ms and calls complete on itself, not on the UI thread. With no Child, only the wait
            // and the callback run, and IsShowChild is left unchanged.
            ThreadPool.QueueUserWorkItem((item) =>
            {
                FrameworkElement ele = item as FrameworkElement;
                if (ele != null)
                    ele.Dispatcher.Invoke(new Action(() =>
                    {
                        ele.Arrange(new Rect(0, 0, 0, 0));
                        IsShowChild = false;
                    }));
                Thread.Sleep(100);
                if (complete != null)
                    complete();
            }, Child);
        }
        #endregion

        protected override int VisualChildrenCount
        {
            // Counts the template's children first, then the extra Child held in
            // m_VisualCollection.
            get { return m_VisualCollection.Count + base.VisualChildrenCount; }
        }

        protected override Visual GetVisualChild(int index)
        {
            // Indexes beyond the template's children map into m_VisualCollection; for example,
            // with one template child, index 1 returns m_VisualCollection[0].
            if (index > base.VisualChildrenCount - 1)
                return m_VisualCollection[index - base.VisualChildrenCount];
            else
                return base.GetVisualChild(index);
        }
    }
}
