/*
 * A draggable thumb that shows an image inside a coloured block, using a visual tree taken from a
 * XAML resource dictionary that the constructor loads. Most appearance settings are plain
 * dependency properties for the template to bind. The BitmapSource setter also derives ImageWidth
 * and ImageHeight, and ImagePath loads a file and feeds the result to that setter. Padding is
 * applied by sizing the outer rows and columns of the template's m_MainGrid, either from the
 * Padding setter or from OnApplyTemplate, whichever runs once the grid exists, and only once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalvaTor.Common.Utils;

namespace GalvaTor.Common.UI.CustomThumb
{
    public class CustomImgThumb : Thumb
    {
        /// <summary>
        /// 模板地址
        /// </summary>
        private const string TEMPLATE_URI = "pack://application:,,,/GalvaTor;component/Common/UI/CustomThumb/CustomImgThumb.xaml";

        /// <summary>
        /// 模板Key
        /// </summary>
        private const string TEMPLATE_KEY = "CustomImgThumb";

        #region Public Property
        /// <summary>
        /// Gets or sets 获取或设置控件外边框4角弧度.
        /// </summary>
        /// <value>控件外边框4角弧度</value>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets 图像
        /// </summary>
        /// <value>图像</value>
        public BitmapSource BitmapSource
        {
            get { return (BitmapSource)GetValue(BitmapSourceProperty); }
            set
            {
                // The value is stored first, so a null clears the image but leaves ImageWidth and
                // ImageHeight at their previous values.
                SetValue(BitmapSourceProperty, value);
                if (value == null)
                {
                    return;
                }

                // Each side is clamped to the control size: a 400-pixel-wide image in a thumb with
                // Width 120 gives ImageWidth 120, and an 80-pixel one gives 80. When Width is
                // unset it is NaN, the comparison is false, and the pixel width is used as it is.
                if (value.PixelWidth > Width)
                {
                    ImageWidth = Width;
                }
                else
                {
                    ImageWidth = value.PixelWidth;
                }

                // Height follows the same rule as width. Only this CLR setter does the clamping; a
                // binding or SetValue on BitmapSourceProperty skips it.
                if (value.PixelHeight > Height)
                {
                    ImageHeight = Height;
                }
                else
                {
                    ImageHeight = value.PixelHeight;
                }
            }
        }

        /// <summary>
        /// Gets or sets 图像宽度
        /// </summary>
        /// <value>图像宽度</value>
        public double ImageWidth
        {
            // Defaults to NaN, the value WPF treats as automatic size when bound to Width or
            // Height.
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets 图像高度.
        /// </summary>
        /// <value>图像高度</value>
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets  获取或设置图像外边距.
        /// </summary>
        /// <value>图像外边距</value>
        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }

        /// <summary>
        /// Gets or sets 获取或设置色块背景颜色.
        /// </summary>
        /// <value>色块背景颜色</value>
        public Brush ChildBackground
        {
            get { return (Brush)GetValue(ChildBackgroundProperty); }
            set { SetValue(ChildBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets 色块4角弧度.
        /// </summary>
        /// <value>色块4角弧度</value>
        public CornerRadius ChildCornerRadius
        {
            get { return (CornerRadius)GetValue(ChildCornerRadiusProperty); }
            set { SetValue(ChildCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets 获取或设置色块边框宽度.
        /// </summary>
        /// <value>色块边框宽度</value>
        public Thickness ChildBorderThickness
        {
            get { return (Thickness)GetValue(ChildBorderThicknessProperty); }
            set { SetValue(ChildBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets 获取或设置色块边框颜色
        /// </summary>
        /// <value>色块边框颜色</value>
        public Brush ChildBorderBrush
        {
            get { return (Brush)GetValue(ChildBorderBrushProperty); }
            set { SetValue(ChildBorderBrushProperty, value); }
        }

        /// <summary>
        /// Stretch 依赖属性，表示图像的缩放方式
        /// Stretch.None:图形按照原始大小显示，不进行放大和缩小
        /// Stretch.Fill:图形放大或缩小以填充整个区域，可以增加或减少特定轴的比例
        /// Stretch.Uniform:图形放大或缩小以填充整个区域，但仍保留纵横比，仍可能在一侧或底部留出空白
        /// Stretch.UniformToFill:图形放大或缩小以填充整个区域，但保留纵横比，没有在一侧或底部留出空白
        /// </summary>
        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }
        #endregion

        #region DependencyProperty
        /// <summary>
        /// 外边框圆角
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(CustomImgThumb),
                new PropertyMetadata(new CornerRadius(0)));
        /// <summary>
        /// 图像
        /// </summary>
        public static readonly DependencyProperty BitmapSourceProperty =
            DependencyProperty.Register("BitmapSource", typeof(BitmapSource), typeof(CustomImgThumb),
                new PropertyMetadata(null));


        /// <summary>
        /// 图像宽度
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register("ImageWidth", typeof(double), typeof(CustomImgThumb),
                new PropertyMetadata(double.NaN));

        /// <summary>
        /// 图像高度
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(CustomImgThumb),
                new PropertyMetadata(double.NaN));

        /// <summary>
        /// 图像距离边框的边距
        /// </summary>
        public static readonly DependencyProperty ImageMarginProperty =
            DependencyProperty.Register("ImageMargin", typeof(Thickness), typeof(CustomImgThumb),
                new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// 色块背景色
        /// </summary>
        public static readonly DependencyProperty ChildBackgroundProperty =
            DependencyProperty.Register("ChildBackground", typeof(Brush), typeof(CustomImgThumb),
                new PropertyMetadata(null));

        /// <summary>
        /// 色块4角弧度
        /// </summary>
        public static readonly DependencyProperty ChildCornerRadiusProperty =
            DependencyProperty.Register("ChildCornerRadius", typeof(CornerRadius), typeof(CustomImgThumb),
                new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// 色块边框阔度
        /// </summary>
        public static readonly DependencyProperty ChildBorderThicknessProperty =
            DependencyProperty.Register("ChildBorderThickness", typeof(Thickness), typeof(CustomImgThumb),
                new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// 色块边框颜色
        /// </summary>
        public static readonly DependencyProperty ChildBorderBrushProperty =
            DependencyProperty.Register("ChildBorderBrush", typeof(Brush), typeof(CustomImgThumb),
                new PropertyMetadata(null));

        /// <summary>
        /// 缩放方式
        /// </summary>
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register("Stretch",
            typeof(Stretch), typeof(CustomImgThumb),
            new PropertyMetadata(Stretch.None));

        #endregion

        #region Protected Field
        /// <summary>
        /// Backing field for ImagePath; it keeps the raw path as given, while the loaded image
        /// lives in BitmapSource.
        /// </summary>
        private string m_ImagePath = string.Empty;

        /// <summary>
        /// 是否设置了边距
        /// </summary>
        protected bool m_IsSetPadding = false;

        /// <summary>
        /// 内容控件
        /// </summary>
        protected Grid m_MainGrid;

        /// <summary>
        /// 边距
        /// </summary>
        protected Thickness m_Padding = new Thickness(0);

        #endregion

        public string ImagePath
        {
            get => m_ImagePath;
            set
            {
                m_ImagePath = value;
                // Goes through the BitmapSource setter rather than SetValue, so the loaded image
                // also updates ImageWidth and ImageHeight.
                BitmapSource = DataConverter.LoadImage(value);
            }
        }

        /// <summary>
        /// A field-backed property that hides the inherited Padding dependency property, so setting
        /// it in code does not change Control.Padding.
        /// </summary>
        public Thickness Padding
        {
            get => m_Padding;
            set
            {
                m_Padding = value;
                // Before the template is applied m_MainGrid is null and the value is only stored,
                // and OnApplyTemplate applies it later. Once m_IsSetPadding is true, later values
                // are stored but the grid keeps the first padding it received.
                if (m_MainGrid != null && !m_IsSetPadding)
                {
                    var thickness = Padding;
                    // The template grid needs at least three columns and three rows: indexes 0 and
                    // 2 are the outer bands and the middle cell holds the content. Padding
                    // (4,2,6,8) gives a left column of 4, a top row of 2, a right column of 6 and
                    // a bottom row of 8 units.
                    m_MainGrid.ColumnDefinitions[0].Width = new GridLength(thickness.Left);
                    m_MainGrid.ColumnDefinitions[2].Width = new GridLength(thickness.Right);
                    m_MainGrid.RowDefinitions[0].Height = new GridLength(thickness.Top);
                    m_MainGrid.RowDefinitions[2].Height = new GridLength(thickness.Bottom);
                    m_IsSetPadding = true;
                }
            }
        }

        public double Top { get; set; }
        public double Left { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomImgThumb()
        {
            // Each instance builds its own ResourceDictionary from TEMPLATE_URI and takes the
            // entry under TEMPLATE_KEY as its Template, so the template comes from that file
            // rather than from a theme style.
            SetValue(TemplateProperty, new ResourceDictionary { Source = new Uri(TEMPLATE_URI) }[TEMPLATE_KEY]);
            // Starts with no background, no border brush and a zero border width, so none of these
            // show unless they are set later.
            Background = null;
            BorderBrush = null;
            BorderThickness = new Thickness(0);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The grid is found by the name m_MainGrid in the template; if it is absent, the
            // padding is never applied.
            m_MainGrid = GetTemplateChild("m_MainGrid") as Grid;
            // Applies a Padding that was set before the template existed. A second template
            // application finds m_IsSetPadding already true and leaves the new grid without
            // padding.
            if (m_MainGrid != null && !m_IsSetPadding)
            {
                var thickness = Padding;
                m_MainGrid.ColumnDefinitions[0].Width = new GridLength(thickness.Left);
                m_MainGrid.ColumnDefinitions[2].Width = new GridLength(thickness.Right);
                m_MainGrid.RowDefinitions[0].Height = new GridLength(thickness.Top);
                m_MainGrid.RowDefinitions[2].Height = new GridLength(thickness.Bottom);
                m_IsSetPadding = true;
            }
        }
    }
}
