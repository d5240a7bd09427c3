/*
 * A user control with three string dependency properties (two image sources and a display name),
 * each defaulting to an empty string. It raises a parameterless OnSendPraise event whenever
 * btnPraise_Click fires. The control is its own DataContext, so its markup can bind straight to
 * those properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalvaTor.Responder
{
    public partial class PraiseControl : UserControl
    {
        /// <summary>
        /// Each registration's PropertyMetadata sets an empty string, not null, as the unset value
        /// returned by the matching getter.
        /// </summary>
        public static readonly DependencyProperty ImagePressedSourceProperty = DependencyProperty.Register(
            "ImagePressedSource", typeof(string), typeof(PraiseControl), new PropertyMetadata(""));
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
            "ImageSource", typeof(string), typeof(PraiseControl), new PropertyMetadata(""));
        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register(
            "DisplayName", typeof(string), typeof(PraiseControl), new PropertyMetadata(""));
        public string ImagePressedSource
        {
            get { return (string)GetValue(ImagePressedSourceProperty); }
            set { SetValue(ImagePressedSourceProperty, value); }
        }
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        public delegate void SendPraiseEventHandler();
        public event SendPraiseEventHandler OnSendPraise;

        public PraiseControl()
        {
            InitializeComponent();
            // Setting the DataContext to the control itself makes any binding without an explicit
            // source resolve against these dependency properties.
            DataContext = this;
        }

        private void btnPraise_Click(object sender, RoutedEventArgs e)
        {
            // The null-conditional call means a click with no subscribers does nothing.
            OnSendPraise?.Invoke();
        }
    }
}
