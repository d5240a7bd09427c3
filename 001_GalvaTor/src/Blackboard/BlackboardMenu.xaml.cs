/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using GalvaTor.Common.UI.CustomButton;

namespace GalvaTor.Blackboard
{
    /// <summary>
    /// BlackboardMenu.xaml 的交互逻辑
    /// </summary>
    public partial class BlackboardMenu : UserControl
    {
        public BlackboardMenu()
        {
            // Builds the control tree from the XAML; named elements stay null before this call.
            InitializeComponent();
        }
    }
}
