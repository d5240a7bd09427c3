using DrawStyle = GalvaTor.ScreenBrush.DrawStyle;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GalvaTor.Common;
using GalvaTor.ScreenBrush;
using IAWin32;
using GalvaTor.Common.UI.CustomButton;
using GalvaTor.Lang;
using GalvaTor.Common.AutoCaptureUtil;

namespace GalvaTor.Screenshot
{
    /// <summary>
    /// ScreenshotMenu.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenshotMenu : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only builds the toolbar and brush popup from XAML; no button handlers or popup behaviour
        /// are attached here.
        /// </summary>
        public ScreenshotMenu()
        {
            InitializeComponent();
        }
    }
}
