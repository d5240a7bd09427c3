/*
 * Code-behind for a user control whose look is defined in its XAML; the constructor only loads
 * that markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GalvaTor.Common.Utils;

namespace GalvaTor.Common.UI.Control
{
    /// <summary>
    /// Uploading.xaml 的交互逻辑
    /// </summary>
    public partial class Uploading : UserControl
    {
        public Uploading()
        {
            InitializeComponent();
        }
    }
}
