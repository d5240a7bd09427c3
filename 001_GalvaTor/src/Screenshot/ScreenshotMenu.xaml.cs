/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout and adds
 * no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GalvaTor.Common;
using GalvaTor.ScreenBrush;
using GalvaTor.Common.UI.CustomButton;

namespace GalvaTor.Screenshot
{
    /// <summary>
    /// ScreenshotMenu.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenshotMenu : System.Windows.Controls.UserControl
    {
        public ScreenshotMenu()
        {
            InitializeComponent();
        }
    }
}
