using System.Windows;
using GalvaTor.Common;

namespace GalvaTor.EndClass
{
    /// <summary>
    /// Ends the class on the web, with or without assigning the homework.
    /// </summary>
    public partial class EndClassWindow : Window
    {
        public EndClassWindow()
        {
            InitializeComponent();
        }

        private void btnQuit_Click(object sender, RoutedEventArgs e)
        {
            HttpHelper.Instance.SendQuitCommand();
            Close();
        }

        private void btnQuitAndAssign_Click(object sender, RoutedEventArgs e)
        {
            HttpHelper.Instance.SendQuitAndAssignHomeworkCommand();
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
