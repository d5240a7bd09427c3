/*
 * A menu entry exposes its IInfo, the current page, its host and UI elements, and flags for click
 * selection, default selection and closing the panel. It raises Select and ScreenShot events.
 */
using System.Windows;

namespace GalvaTor.Common.IPlug.Interfaces
{
    public delegate void Select(IMenu menu);
    public delegate void AddWindow(Window window);
    public delegate void RemoveWindow(Window window);
    public delegate void ScreenShot();
    public interface IMenu
    {
        IInfo Info { get; }
        IPage CurrentPage { get; set; }
        event Select SelectEvent;
        event ScreenShot ScreenShotEvent;

        bool IsClickSelect { get; }

        bool IsDefaultSelect { get; }

        bool IsClosePanelWhenClick { get; }

        FrameworkElement Container { get; set; }

        FrameworkElement UIElement { get; }

        /// <summary>
        /// The signature matches WPF's RoutedEventHandler, so this method can be subscribed
        /// directly to routed events such as Click.
        /// </summary>
        void RoutedEventHandler(object sender, RoutedEventArgs e);
    }
}
