using System.Runtime.InteropServices;

namespace CourseToolBar
{
    /// <summary>
    /// Keeps the computer (and, if asked, the screen) awake while the toolbar runs; the request
    /// belongs to the thread that made it.
    /// </summary>
    public static class SystemSleep
    {
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;
        private const uint ES_DISPLAY_REQUIRED = 0x00000002;

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        public static void PreventForCurrentThread(bool includeDisplay)
        {
            SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | (includeDisplay ? ES_DISPLAY_REQUIRED : 0));
        }

        public static void RestoreForCurrentThread()
        {
            SetThreadExecutionState(ES_CONTINUOUS);
        }
    }
}
