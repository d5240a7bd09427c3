using System.Windows;

namespace CourseToolBar.Live
{
    /// <summary>
    /// Tells the teacher how the live ended or what went wrong.
    /// </summary>
    public partial class ErrorWindow : Window
    {
        public bool IsClosed = false;

        public ErrorWindow(HandleCenter handleCenter, string msg, bool isError)
        {
            InitializeComponent();
            Title = isError ? "直播出错" : "直播";
            message.Text = msg;
            btnCancel.Visibility = Visibility.Collapsed;
            Closed += (s, e) => IsClosed = true;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
