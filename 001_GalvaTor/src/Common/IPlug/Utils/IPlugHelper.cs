/*
 * Declares a static method that takes a framework element and an InkMode value; its body contains
 * no statements.
 */
using GalvaTor.Common.IPlug.Enums;
using System.Windows;
using System.Windows.Controls;

namespace GalvaTor.Common.IPlug.Utils
{
    public class IPlugHelper
    {
        public static void SetCur(FrameworkElement ele, InkMode mode)
        {
        }
    }
}
