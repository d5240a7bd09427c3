/*
 * Shows or hides a main window and attaches a child window to a given main window.
 */
using System.Windows;

namespace GalvaTor.Common.IPlug.Interfaces
{
    public interface IWindowsManager
    {
        void ShowMainWindow(Window mainWindow);
        void HideMainWindow(Window mainWindow);

        void AddWindow(Window mainWindow, Window childWindow);
    }
}
