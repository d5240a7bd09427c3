using System.Windows;
using System.Windows.Input;

namespace CourseToolBar.Curtain
{
    /// <summary>
    /// A curtain over the work area that the teacher drags aside to show part of the screen;
    /// a double click takes it away. The toolbar's curtain button toggles it.
    /// </summary>
    public partial class CurtainWindow : Window
    {
        public CurtainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Left = SystemParameters.WorkArea.Left;
            Top = SystemParameters.WorkArea.Top;
            Width = SystemParameters.WorkArea.Width;
            Height = SystemParameters.WorkArea.Height;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
