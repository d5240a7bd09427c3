using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ixvitix
{
    class Util
    {
        public enum SendMessageTimeoutFlags : uint
        {
            SMTO_NORMAL = 0,
            SMTO_BLOCK = 0x1,
            SMTO_ABORTIFHUNG = 0x2,
            SMTO_NOTIMEOUTIFNOTHUNG = 0x8
        }
        [DllImport("shfolder.dll", CharSet = CharSet.Auto)]
        private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags,
                                                  StringBuilder lpszPath);

        [DllImport("user32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        public static extern IntPtr SendMessageTimeout(IntPtr windowHandle, uint Msg, IntPtr wParam, IntPtr lParam,
   SendMessageTimeoutFlags flags, uint timeout, out IntPtr result);  


        const int MAX_PATH = 260;
        const int CSIDL_COMMON_DESKTOPDIRECTORY = 0x0019;
        const uint PROCESS_QUERY_INFORMATION = 0x0400;
        const uint PROCESS_VM_READ = 0x0010;
        const int WM_SETTINGCHANGE = 0x001a;
        const int HWND_BROADCAST = 0xffff;

        public static string GetAllUsersDesktopFolderPath()
        {
            var sb = new StringBuilder(MAX_PATH);
            SHGetFolderPath(IntPtr.Zero, CSIDL_COMMON_DESKTOPDIRECTORY, IntPtr.Zero, 0, sb);
            return sb.ToString();
        }

        /// <summary>
        /// 判断是否是管理员
        /// </summary>
        /// <returns></returns>
        public static bool IsAdmin()
        {
            //Win7之前的系统，用户权限默认具有管理权限
            if (Environment.OSVersion.Version.Major < 6)
                return true;
            var wi = WindowsIdentity.GetCurrent();
            var wp = new WindowsPrincipal(wi);
            //判断是否有管理员权限
            return wp.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static void CreateLnk(string targetDir, string name, string path, string des)
        {
            //快捷键文件 全路径
            var targetFile = Path.Combine(targetDir, name);
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
            dynamic shortcut = shell.CreateShortcut(targetFile);
            shortcut.TargetPath = path;
            shortcut.WorkingDirectory = Path.GetDirectoryName(path);
            shortcut.Arguments = "";
            shortcut.Description = des;
            shortcut.WindowStyle = 1;
            shortcut.Save();
        }

        public static string GetLnkTargetPath(string lnkfile)
        {
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
            dynamic shortcut = shell.CreateShortcut(lnkfile);
            return shortcut.TargetPath;
        }

        /// <summary>
        /// 获取最合适的注册表路径
        /// 64位操作系统兼容
        /// </summary>
        /// <param name="hvie"></param>
        /// <param name="path"></param>
        /// <param name="writable"></param>
        /// <returns></returns>
        public static RegistryKey GetRightRegPath(RegistryHive hvie, string path,bool writable = false)
        {
            RegistryKey localKey = null;
            RegistryKey result = null;
            if (Environment.Is64BitOperatingSystem)
            {
                localKey = RegistryKey.OpenBaseKey(hvie, RegistryView.Registry64);
                result = localKey.OpenSubKey(path,writable);
            }
            if (result == null)
            {
                localKey = RegistryKey.OpenBaseKey(hvie, RegistryView.Registry32);
                result = localKey.OpenSubKey(path, writable);
            }
            localKey.Close();
            return result;
        }

        public static bool RestartUAC(string addparam)
        {
            var isAdmin = IsAdmin();
            if (!isAdmin)
            {
                LogHelper.WriteLine("Not in UAC,to restart in UAC mode");
                var processInfo = new ProcessStartInfo();
                processInfo.UseShellExecute = true;
                processInfo.WorkingDirectory = Environment.CurrentDirectory;
                processInfo.FileName = Application.ExecutablePath;
                processInfo.Arguments = Global.Commond.CommondString + " " +Const.Param.AddHeader(Const.Param.UAC,"--") + " " + addparam;
                processInfo.Verb = "runas";
                try
                {
                    Process.Start(processInfo);
                }
                catch
                {
                    LogHelper.WriteLine("cancel,UAC select no");
                    return false;
                }
                Environment.Exit(0);
            }
            return true;
        }

        private static T ByteArrayToStructure<T>(byte[] bytes) where T : struct
        {
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            T stuff = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            handle.Free();
            return stuff;
        }

        public static string GetProcessCommondline(int pid)
        {
            IntPtr ptr;
            var basicInfo = new NativeMethods.PROCESS_BASIC_INFORMATION();
            ptr = NativeMethods.OpenProcess(PROCESS_QUERY_INFORMATION + PROCESS_VM_READ, false, pid);
            if (ptr == IntPtr.Zero)
                return string.Empty;
            if (NativeMethods.NtQueryInformationProcess(ptr, 0, ref basicInfo, basicInfo.Size, IntPtr.Zero) == 0)
            {
                IntPtr readLength;
                //64位应用程序获取32位进程参数时会读取不正确
                //最完美的办法是用X86编译一次
                var piPebAddress = new byte[IntPtr.Size];
                if (NativeMethods.ReadProcessMemory(ptr, (IntPtr)(basicInfo.PebBaseAddress.ToInt32() + 0x10),
                                piPebAddress, IntPtr.Size, out readLength))
                {
                    var remoteAddress = BitConverter.ToInt32(piPebAddress, 0);
                    var bParms = new byte[Marshal.SizeOf(typeof(NativeMethods.UNICODE_STRING))];
                    if (NativeMethods.ReadProcessMemory(ptr, (IntPtr)(remoteAddress + 0x40), bParms,
                                 Marshal.SizeOf(typeof(NativeMethods.UNICODE_STRING)), out readLength))
                    {
                        NativeMethods.UNICODE_STRING param =
                            ByteArrayToStructure<NativeMethods.UNICODE_STRING>(bParms);
                        var bufferAddress = new byte[(int)param.Length];
                        if (NativeMethods.ReadProcessMemory(ptr, param.buffer, bufferAddress, param.Length,
                                                            out readLength))
                        {
                            string cmd = Encoding.Unicode.GetString(bufferAddress);
                            Console.WriteLine("Parameters = {0}", cmd);
                            return cmd;
                        }
                    }
                }
            }
            NativeMethods.CloseHandle(ptr);
            return string.Empty;
        }

        /// <summary>
        /// 通知环境变量改变(重启生效)
        /// 本方法用于给系统发送设置变化的消息
        /// </summary>
        public static void NotifyChangeReg()
        {
            IntPtr uResult;
            //通知环境变量改变，使之立即生效
            SendMessageTimeout(new IntPtr(HWND_BROADCAST),
                                       (uint)WM_SETTINGCHANGE,
                                       IntPtr.Zero, IntPtr.Zero,
                                       SendMessageTimeoutFlags.SMTO_NORMAL,
                                       1000, out uResult);
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                if ((File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                }
                File.Delete(path);
            }
        }

        public static void DeleteFolder(string path)
        {
            try
            {
                foreach (var itemPath in Directory.GetFileSystemEntries(path))
                {
                    if (File.Exists(itemPath))
                    {
                        DeleteFile(itemPath);
                    }
                    else
                    {
                        DeleteFolder(itemPath);
                    }
                }
                Directory.Delete(path);
            }
            catch (Exception)
            {
            }
        }
    }
}
