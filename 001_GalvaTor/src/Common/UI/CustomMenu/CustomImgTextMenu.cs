/*
 * Placeholder class holding only an empty parameterless constructor.
 */
using System.Windows;
using System.Windows.Controls;
using GalvaTor.Common.Utils;

namespace GalvaTor.Common.UI.CustomMenu
{
    class CustomImgTextMenu
    {
        public CustomImgTextMenu()
        {
        }
    }
}
