using System;
using System.Diagnostics;
using System.IO;
using System.Management;

namespace CourseTray.Utils
{
    /// <summary>
    /// Process helpers of the tray: stopping the suite's programs it starts and checking whether
    /// one runs.
    /// </summary>
    public static class UtilTools
    {
        /// <summary>
        /// The programs the tray starts beside the course server and nginx, by process name.
        /// </summary>
        private static readonly string[] CourseTools = { "CourseToolBar", "Ebook.Client" };

        /// <summary>
        /// Kills the suite's programs left running by an earlier tray: the toolbar, the e-book
        /// reader and the course server.
        /// </summary>
        public static void KillCourseTools()
        {
            foreach (var name in CourseTools)
            {
                killAll(name);
            }
            if (!string.IsNullOrEmpty(CourseCommon.Utils.Global.COURSESERVER_PATH))
            {
                killAll(Path.GetFileNameWithoutExtension(CourseCommon.Utils.Global.COURSESERVER_PATH));
            }
        }

        /// <summary>
        /// Kills every process of that name, with its children; the current process is spared.
        /// </summary>
        public static void killAll(string processName)
        {
            int currentId = Process.GetCurrentProcess().Id;
            foreach (var p in Process.GetProcessesByName(processName))
            {
                if (p.Id != currentId)
                {
                    KillProcessAndChildren(p.Id);
                }
            }
        }

        /// <summary>
        /// Kills the children of pid, depth first, then pid itself.
        /// </summary>
        public static void KillProcessAndChildren(int pid)
        {
            KillProcessChildren(pid);
            try
            {
                Process.GetProcessById(pid).Kill();
            }
            catch (Exception)
            {
                // already gone
            }
        }

        /// <summary>
        /// Kills the children of pid and theirs, leaving pid running.
        /// </summary>
        public static void KillProcessChildren(int pid)
        {
            try
            {
                var searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + pid);
                foreach (ManagementObject item in searcher.Get())
                {
                    KillProcessAndChildren(Convert.ToInt32(item["ProcessID"]));
                }
            }
            catch (Exception)
            {
                // no process table to query
            }
        }

        /// <summary>
        /// Scans every process with a case-insensitive name match.
        /// </summary>
        public static bool ProcessIsRunning(string pName)
        {
            foreach (Process p in Process.GetProcesses())
            {
                if (p.ProcessName.Equals(pName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
