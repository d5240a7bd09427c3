/*
 * P/Invoke declarations and constants for Windows hooks and window positioning. They cover hook
 * type ids and mouse message codes for hook callbacks, insert-after handles and SWP_ flags for
 * SetWindowPos, and the user32 and kernel32 entry points to install, chain and remove hooks.
 */
using System;
using System.Runtime.InteropServices;

namespace GalvaTor.Common.Utils.Api
{
    public class Win32
    {
        public const int WH_KEYBOARD     = 2;
        public const int WH_KEYBOARD_LL  = 13;
        public const int WH_MOUSE_LL     = 14;
        public const int WH_MOUSE = 7;

        public const int WM_MOUSEMOVE    = 0x0200;
        public const int WM_LBUTTONDOWN  = 0x0201;
        public const int WM_RBUTTONDOWN  = 0x0204;
        public const int WM_MBUTTONDOWN  = 0x0207;
        public const int WM_LBUTTONUP    = 0x0202;
        public const int WM_RBUTTONUP    = 0x0205;
        public const int WM_MBUTTONUP    = 0x0208;
        public const int WM_LBUTTONDBLCLK= 0x0203;
        public const int WM_RBUTTONDBLCLK= 0x0206;
        public const int WM_MBUTTONDBLCLK= 0x0209;

        public static readonly IntPtr HWND_TOPMOST =new IntPtr(-1);
        public static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        public static readonly IntPtr HWND_TOP = new IntPtr(0);

        public const UInt32 SWP_NOSIZE = 0x0001;
        public const UInt32 SWP_NOMOVE = 0x0002;
        public const UInt32 SWP_NOZORDER = 0x0004;
        public const UInt32 SWP_NOREDRAW = 0x0008;
        public const UInt32 SWP_NOACTIVATE = 0x0010;
        public const UInt32 SWP_FRAMECHANGED = 0x0020; /* The frame changed: send WM_NCCALCSIZE */
        public const UInt32 SWP_SHOWWINDOW = 0x0040;
        public const UInt32 SWP_HIDEWINDOW = 0x0080;
        public const UInt32 SWP_NOCOPYBITS = 0x0100;
        public const UInt32 SWP_NOOWNERZORDER = 0x0200; /* Don't do owner Z ordering */
        public const UInt32 SWP_NOSENDCHANGING = 0x0400; /* Don't send WM_WINDOWPOSCHANGING */
        /// <summary>
        /// Combining SWP_NOMOVE and SWP_NOSIZE (0x0003) keeps position and size, so SetWindowPos
        /// with HWND_TOPMOST or HWND_NOTOPMOST changes only the Z order.
        /// </summary>
        public const UInt32 TOPMOST_FLAGS = SWP_NOMOVE | SWP_NOSIZE;



#pragma warning disable SYSLIB1054 // 使用 “DllImportAttribute”，而不是 “LibraryImportAttribute”，在编译时为封送重写编组代码
        /// <summary>
        /// The delegate passed as lpfn must stay referenced for as long as the hook is installed,
        /// since native code keeps only a pointer to it. The returned handle is what
        /// UnhookWindowsHookEx and CallNextHookEx take.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(int idHook);

        /// <summary>
        /// With a null module name this returns the handle of the executable that started the
        /// process, a common hInstance for SetWindowsHookEx.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, PreserveSig = true, SetLastError = true, ThrowOnUnmappableChar = true)]
        public static extern IntPtr GetModuleHandleW(string lpModuleName);

        [DllImport("kernel32.dll")]
        public static extern int GetCurrentThreadId();

        /// <summary>
        /// Hook callbacks pass the event on through this so that other hooks in the chain still
        /// receive it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(
          IntPtr hWnd, // handle to window
          IntPtr hWndInsertAfter, // placement-order handle
          int x, // horizontal position
          int y, // vertical position
          int cx, // width
          int cy, // height
          uint uFlags); // window-positioning options
#pragma warning restore SYSLIB1054 // 使用 “DllImportAttribute”，而不是 “LibraryImportAttribute”，在编译时为封送重写编组代码

    }
}
