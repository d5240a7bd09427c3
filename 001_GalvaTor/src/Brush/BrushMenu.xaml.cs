/*
 * Code-behind for the brush menu window, which the user can move by pressing and dragging with the
 * left mouse button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using GalvaTor.Common;
using log4net;

namespace GalvaTor.ScreenBrush
{
	/// <summary>
	/// Interaction logic for BrushMenu.xaml
	/// </summary>
	public partial class BrushMenu
	{
		public BrushMenu()
		{
			InitializeComponent();
		}

		private void BrushMenu_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove works only while the left button is down, which this handler guarantees.
			DragMove();
		}
	}
}
