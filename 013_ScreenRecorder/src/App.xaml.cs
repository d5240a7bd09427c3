using ScreenRecorder.Log;
using ScreenRecorder.Model;
using System.Windows;

namespace ScreenRecorder
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
