/*
 * A WPF button whose template comes from a style keyed by ImgButton, with image paths and a
 * selection flag held as dependency properties. OnApplyTemplate caches the PART_Image and
 * PART_Border elements. The IsSelected setter and Select/UnSelect act on those cached parts, so
 * they show nothing until the template has been applied. Every image path property runs the same
 * change callback, which resolves the path against the application's pack URI root.
 */
using System;
using GalvaTor.Common.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace GalvaTor.Common.UI.CustomButton
{
    class ImgButton : Button
    {
        static ImgButton()
        {
            // Without this override the button keeps Button's default style and ignores any style
            // defined for ImgButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImgButton),
                 new FrameworkPropertyMetadata(typeof(ImgButton)));
        }
        /// <summary>
        /// Defaults to Hidden; how it is used is left to the template.
        /// </summary>
        public static readonly DependencyProperty IsSelectedVisibilityProperty =
            DependencyProperty.Register("IsSelectedVisibility", typeof(Visibility),
                typeof(ImgButton), new PropertyMetadata(Visibility.Hidden));
        public Visibility IsSelectedVisibility
        {
            get { return (Visibility)GetValue(IsSelectedVisibilityProperty); }
            set { this.SetValue(IsSelectedVisibilityProperty, value); }
        }

        public static readonly DependencyProperty NormalImageProperty =
            DependencyProperty.Register("NormalImage", typeof(string), typeof(ImgButton),
                new FrameworkPropertyMetadata(string.Empty,
                                              FrameworkPropertyMetadataOptions.AffectsRender,
                                              ImageSourceChanged));
        public string NormalImage
        {
            get { return (string)GetValue(NormalImageProperty); }
            set { this.SetValue(NormalImageProperty, value); }
        }       
        public static readonly DependencyProperty PressedImageProperty =
            DependencyProperty.Register("PressedImage", typeof(string), typeof(ImgButton),
                new FrameworkPropertyMetadata(string.Empty,
                                              FrameworkPropertyMetadataOptions.AffectsRender,
                                              ImageSourceChanged));

        public string PressedImage
        {
            get { return (string)GetValue(PressedImageProperty); }
            set { this.SetValue(PressedImageProperty, value); }
        }
        public static readonly DependencyProperty UnenableImageProperty =
            DependencyProperty.Register("UnenableImage", typeof(string), typeof(ImgButton),
                new FrameworkPropertyMetadata(string.Empty,
                                              FrameworkPropertyMetadataOptions.AffectsRender,
                                              ImageSourceChanged));
        public string UnenableImage
        {
            get { return (string)GetValue(UnenableImageProperty); }
            set { this.SetValue(UnenableImageProperty, value); }
        }
        public static readonly DependencyProperty SelectedImageProperty =
            DependencyProperty.Register("SelectedImage", typeof(string), typeof(ImgButton),
                new FrameworkPropertyMetadata(string.Empty,
                                              FrameworkPropertyMetadataOptions.AffectsRender,
                                              ImageSourceChanged));

        public string SelectedImage
        {
            get { return (string)GetValue(SelectedImageProperty); }
            set { this.SetValue(SelectedImageProperty, value); }
        }
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected",
                typeof(bool), typeof(ImgButton), new PropertyMetadata(false));
        public virtual bool IsSelected
        {
            get { return (bool)this.GetValue(IsSelectedProperty); }
            // Only this CLR setter adds or removes the shadow; a value set through SetValue, a
            // binding or a style changes the property without touching the image effect.
            internal set
            {
                this.SetValue(IsSelectedProperty, value);

                // _image is null until OnApplyTemplate finds PART_Image, so selecting earlier
                // stores the flag but shows no shadow.
                if (this._image != null)
                {
                    _image.Effect = value ? this._dropShadowEffect : null;
                }
            }
        }
        private static void ImageSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs only when a value changes, not for the empty default; an empty string set later
            // is not null and still passes this check.
            if (e.NewValue != null)
            {
                Application.GetResourceStream(new Uri("pack://application:,,," + (string)e.NewValue));

            }
        }
        private Image _image;
        private Border _border;
        /// <summary>
        /// One shadow instance per button, put on the image while selected: a blue glow cast to the
        /// right (direction 0) with a small blur.
        /// </summary>
        private readonly DropShadowEffect _dropShadowEffect = new DropShadowEffect
        {
            Color = Colors.DodgerBlue,
            Direction = 0,
            BlurRadius = 8,
            ShadowDepth = 1
        };

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as casts leave the fields null when a part is missing or of another type, and
            // each use of them checks for null first.
            this._image = this.GetTemplateChild("PART_Image") as Image;
            this._border = this.GetTemplateChild("PART_Border") as Border;
        }
        /// <summary>
        /// Select and UnSelect only toggle PART_Border's visibility; they leave IsSelected
        /// unchanged.
        /// </summary>
        public void Select()
        {
            if (this._border != null)
            {
                this._border.Visibility = Visibility.Visible;
            }
        }
        public void UnSelect()
        {
            if (this._border != null)
            {
                this._border.Visibility = Visibility.Hidden;
            }
        }
    }
}
