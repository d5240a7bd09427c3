using System.Windows;
using System.Windows.Interop;

namespace SpeechTranscriber
{
    public static class WindowHelper
    {
        /// <summary>
        /// WS_EX_TOOLWINDOW keeps the window out of the taskbar and Alt+Tab. The native handle
        /// exists once the window is loaded.
        /// </summary>
        public static void HideTaskBarWindow(Window window)
        {
            var handle = new WindowInteropHelper(window).Handle;
            int exStyle = NativeMethods.GetWindowLong(handle, NativeMethods.GWL_EXSTYLE);
            NativeMethods.SetWindowLong(handle, NativeMethods.GWL_EXSTYLE, exStyle | NativeMethods.WS_EX_TOOLWINDOW);
        }
    }
}
