/*
 * Defines a Button subclass that exposes several image sources, a prompt image with its
 * visibility, a corner radius, an image size and its own checked flag as dependency properties, so
 * XAML and a control template can bind to them. Each CLR property only reads or writes its
 * registered dependency property. The defaults are null images, a collapsed prompt, unchecked, a
 * default corner radius and a 10 by 10 image. The only behaviour is in OnClick, which drops clicks
 * that come too soon after the last accepted one and flips IsChecked before raising the normal
 * click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SpeechTranscriber
{
    [TemplatePart(Name = "PART_ImageButton", Type = typeof(ImageButton))]
    public class ImageButton : Button
    {
        /// <summary>
        /// The six image properties register with a null default and no change callback, so setting
        /// one only stores the value.
        /// </summary>
        public static readonly DependencyProperty NormalStyleProperty = DependencyProperty.Register(
           "NormalStyle", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty PressedStyleProperty = DependencyProperty.Register(
            "PressedStyle", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty CheckedStyleProperty = DependencyProperty.Register(
            "CheckedStyle", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty UncheckedStyleProperty = DependencyProperty.Register(
            "UncheckedStyle", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty UnenabledStyleProperty = DependencyProperty.Register(
            "UnenabledStyle", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty PromptStyleProperty = DependencyProperty.Register(
            "PromptStyle", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        /// <summary>
        /// Starts collapsed, so the prompt image stays hidden until PromptVisibility is set.
        /// </summary>
        public static readonly DependencyProperty PromptVisibilityProperty = DependencyProperty.Register(
            "PromptVisibility", typeof(Visibility), typeof(ImageButton), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Button has no checked state of its own, so the flag lives here. OnClick is the only code
        /// in this class that changes it.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(bool), typeof(ImageButton), new PropertyMetadata(false));

        public static readonly DependencyProperty CustomCornerRadiusProperty = DependencyProperty.Register(
            "CustomCornerRadius", typeof(CornerRadius), typeof(ImageButton), new PropertyMetadata(default(CornerRadius)));

        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageButton), new PropertyMetadata(10.0));

        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageButton), new PropertyMetadata(10.0));

        /// <summary>
        /// Starts at construction time, so a click within 600 ms of creating the control is also
        /// dropped.
        /// </summary>
        private DateTime _lastClick = DateTime.Now;

        public ImageSource NormalStyle
        {
            get { return (ImageSource)GetValue(NormalStyleProperty); }
            set
            {
                SetValue(NormalStyleProperty, value);
            }
        }

        public ImageSource PressedStyle
        {
            get { return (ImageSource)(GetValue(PressedStyleProperty)); }
            set
            {
                SetValue(PressedStyleProperty, value);
            }
        }

        public ImageSource CheckedStyle
        {
            get { return (ImageSource)(GetValue(CheckedStyleProperty)); }
            set
            {
                SetValue(CheckedStyleProperty, value);
            }
        }

        public ImageSource UncheckedStyle
        {
            get { return (ImageSource)(GetValue(UncheckedStyleProperty)); }
            set
            {
                SetValue(UncheckedStyleProperty, value);
            }
        }

        public ImageSource UnenabledStyle
        {
            get { return (ImageSource)(GetValue(UnenabledStyleProperty)); }
            set
            {
                SetValue(UnenabledStyleProperty, value);
            }
        }

        public ImageSource PromptStyle
        {
            get { return (ImageSource)(GetValue(PromptStyleProperty)); }
            set
            {
                SetValue(PromptStyleProperty, value);
            }
        }

        public Visibility PromptVisibility
        {
            get { return (Visibility)(GetValue(PromptVisibilityProperty)); }
            set
            {
                SetValue(PromptVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Can also be set from bindings or code, which changes the state without the 600 ms guard.
        /// </summary>
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        /// <summary>  
        /// 获取或设置图标按钮的圆角效果  
        /// </summary>  
        public CornerRadius CustomCornerRadius
        {
            get { return (CornerRadius)GetValue(CustomCornerRadiusProperty); }
            set
            {
                SetValue(CustomCornerRadiusProperty, value);
            }
        }

        /// <summary>
        /// 图标宽度
        /// </summary>
        public double ImageWidth {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }        
        }

        /// <summary>
        /// 图标高度
        /// </summary>
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// A click counts only if at least 600 ms have passed since the last accepted one. If a
        /// click is accepted at 0 ms, one at 400 ms returns early without toggling or raising
        /// Click, and one at 700 ms is accepted and becomes the new reference. Rejected clicks
        /// leave _lastClick unchanged.
        /// </summary>
        protected override void OnClick()
        {
            //重写单击事件 0.6s防止快速点击
            if ((DateTime.Now - _lastClick).TotalMilliseconds < 600)
            {
                return;
            }
            _lastClick = DateTime.Now;
            // Toggled before base.OnClick so Click handlers and any bound command already see the
            // new value.
            IsChecked = !IsChecked;
            base.OnClick();
        }
    }
}
