/*
 * Windows helper routines for a desktop tool, covering four areas: elevation checks, process
 * termination, file and HTTP utilities, and native interop for the UAC shield icon. The process
 * killers share one recursive step. WMI finds the children of a PID, and each child subtree is
 * killed before its parent, so the name- and path-based killers feed PIDs into
 * KillProcessAndChildren. The HTTP path is two calls: SendPost builds the request and writes its
 * body, then GetResponse reads the reply as UTF-8 text. DownloadFile streams a URL to disk and
 * reports each stage through an IDownloadFile callback.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;

namespace soltalio {
	class Util
	{
        public delegate void ProcessInvoke(int percent);
        public delegate void SearchFileInvoke(string path);

        /// <summary>
        /// Returns true on Windows versions whose major number is below 6 without checking any
        /// role; on later versions it asks whether the current token is in the built-in
        /// Administrators group, which under UAC is false for a non-elevated token.
        /// </summary>
        public static bool IsAdmin()
        {
            if (Environment.OSVersion.Version.Major < 6)
            {
                return true;
            }
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Kills depth-first. The WMI query lists the direct children of pid, each is recursed
        /// into, and only then is pid itself killed. For a tree 10 -&gt; 20 -&gt; 30, the kill
        /// order is 30, 20, 10. The ArgumentException catch covers a PID that has already exited;
        /// other exceptions from Kill propagate to the caller.
        /// </summary>
        public static void KillProcessAndChildren(int pid)
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + pid);
            ManagementObjectCollection collection = searcher.Get();
            foreach (ManagementObject item in collection)
            {
                KillProcessAndChildren(Convert.ToInt32(item["ProcessID"]));
            }
            try
            {
                Process process = Process.GetProcessById(pid);
                process.Kill();
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Kills every child subtree of pid except the one rooted at withoutPid, and leaves pid
        /// itself running. With children 20 and 21 and withoutPid 21, only 20 and its descendants
        /// are killed.
        /// </summary>
        public static void KillProcessChildren(int pid, int withoutPid)
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + pid);
            ManagementObjectCollection collection = searcher.Get();
            foreach (ManagementObject item in collection)
            {
                int childPid = Convert.ToInt32(item["ProcessID"]);
                if (childPid != withoutPid)
                    KillProcessAndChildren(childPid);
            }
        }

        /// <summary>
        /// Selects processes by image name, then by a case-insensitive substring match of targetDir
        /// against the full executable path, and never targets the calling process. After each Kill
        /// it polls HasExited up to 30 times at 100 ms, so each process gets about 3 seconds to
        /// exit before the loop moves on.
        /// </summary>
        public static void KillProcess(string name, string targetDir)
        {
            string target_dir = targetDir.ToLower();
            int currentId = Process.GetCurrentProcess().Id;
            Process[] processes = Process.GetProcessesByName(name);
            foreach (Process p in processes)
            {
                string fileName;
                try
                {
                    fileName = p.MainModule.FileName;
                }
                catch (Exception)
                {
                    // 需要管理员权限: an elevated process, or one of the other bitness, is skipped
                    p.Close();
                    continue;
                }
                // executable filename contains target keyword
                if (fileName.ToLower().Contains(target_dir))
                {
                    // not the current process
                    if (p.Id.Equals(currentId))
                    {
                        continue;
                    }
                    try
                    {
                        p.Kill();
                        for (int i = 0; !p.HasExited && i < 30; i++)
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                    catch (Exception)
                    {
                        // 需要管理员权限
                    }
                }
                p.Close();
            }
        }

        /// <summary>
        /// Same selection as KillProcess but kills each match with its whole child tree via
        /// KillProcessAndChildren and does not wait for exit. Any failure on one process, including
        /// an unreadable MainModule, is swallowed so the loop continues; the outer catch also hides
        /// failures of the listing itself.
        /// </summary>
        public static void KillProcessAll(string pname, string targetDir)
        {
            try
            {
                string target_dir = targetDir.ToLower();
                int currentId = Process.GetCurrentProcess().Id;
                Process[] processes = Process.GetProcessesByName(pname);
                foreach (Process p in processes)
                {
                    try
                    {
                        if (p.MainModule.FileName.ToLower().Contains(target_dir))
                        {
                            int pid = p.Id;
                            if (pid.Equals(currentId))
                            {
                                continue;
                            }
                            KillProcessAndChildren(pid);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Matches by process name only, without the .exe extension, and ignores path.
        /// </summary>
        public static bool HasProcess(string proName)
        {
            Process[] processes = Process.GetProcessesByName(proName);
            return processes.Length > 0;
        }

        /// <summary>
        /// Creates the destination folder first because File.Copy does not. The empty check skips
        /// creation when destFile has no directory part. An existing destination file is
        /// overwritten.
        /// </summary>
        public static void FileCopy(string srcFile, string destFile)
        {
            string file = Path.GetDirectoryName(destFile);

            if (!string.IsNullOrEmpty(file) && !Directory.Exists(file))
            {
                Directory.CreateDirectory(file);
            }
            File.Copy(srcFile, destFile, true);
        }

        /// <summary>
        /// The existence check makes a missing file a no-op; other failures such as a locked file
        /// still throw.
        /// </summary>
        public static void FileDelete(string targetFile)
        {
            if (File.Exists(targetFile))
            {
                File.Delete(targetFile);
            }
        }

        /// <summary>
        /// Deletes recursively, including all contents; a missing directory is a no-op.
        /// </summary>
        public static void DirectoryDelete(string targetDir)
        {
            if (Directory.Exists(targetDir))
            {
                Directory.Delete(targetDir, true);
            }
        }

        /// <summary>
        /// Content-Type strings for SendPost; Normal is the default used by the url overload of
        /// GetResponse.
        /// </summary>
        public class HttpReqType
        {
            public const string Normal = "application/x-www-form-urlencoded";

            public const string Json = "application/json";

            public const string Xml = "text/xml";
        }

        /// <summary>
        /// Accepts a server certificate only when the TLS stack reported no policy errors at all.
        /// </summary>
        private static bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            return error == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// The two ServicePointManager settings are process-wide and affect every later request,
        /// not just this one. The body is written before returning, so the caller only has to call
        /// GetResponse. An empty or null param sends a POST with no body and no explicit
        /// ContentLength.
        /// </summary>
        public static HttpWebRequest SendPost(string uri, string param, string contentType)
        {
            ServicePointManager.DefaultConnectionLimit = 50;
            ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidate;

            byte[] postData = Encoding.UTF8.GetBytes(param);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "POST";
            request.ContentType = contentType;
            if (!string.IsNullOrEmpty(param))
            {
                request.ContentLength = postData.Length;
            }
            request.Proxy = null;
            request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            request.KeepAlive = false;
            if (!string.IsNullOrEmpty(param))
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }
            }
            return request;
        }

        /// <summary>
        /// A null request yields an empty string. Otherwise the whole body is decoded as UTF-8.
        /// Errors from GetResponse, such as non-success HTTP status codes surfacing as
        /// WebException, reach the caller.
        /// </summary>
        public static string GetResponse(HttpWebRequest req)
        {
            string nr = string.Empty;
            if (req != null)
            {
                using (WebResponse wr = req.GetResponse())
                {
                    Stream st = wr.GetResponseStream();
                    if (st != null)
                    {
                        StreamReader sr = new StreamReader(st, Encoding.UTF8);
                        nr = sr.ReadToEnd();
                        st.Close();
                        sr.Close();
                    }
                }
            }
            return nr;
        }

        /// <summary>
        /// Convenience wrapper: posts param to url with the given content type and returns the
        /// response body as text.
        /// </summary>
        public static string GetResponse(string url, string param = "", string contentType = HttpReqType.Normal)
        {
            return GetResponse(SendPost(url, param, contentType));
        }

        /// <summary>
        /// Returns the digest as 32 uppercase hex characters: BitConverter renders bytes as
        /// "AB-CD-…" and the dashes are stripped. FileShare.Read lets other readers keep the file
        /// open meanwhile.
        /// </summary>
        public static string GetFileMD5(string filePath)
        {
            string retVal;
            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                retVal = BitConverter.ToString(md5.ComputeHash(file)).Replace("-", "");
                file.Close();
            }
            return retVal;
        }

        /// <summary>
        /// Progress sink for DownloadFile. The ref counters let the receiver read the running
        /// totals, and the state argument says which stage is reporting.
        /// </summary>
        public interface IDownloadFile
        {
            void Callback(ref long totalBytes, ref long totalDownloadBytes, Stream netStream, Stream fileStream, HttpWebResponse httpWebResponse, FileInfo fileInfo, int state, Exception ex);
        }

        /// <summary>
        /// Returns true after the whole body is written, false on any exception. totalBytes comes
        /// from Content-Length and is -1 when the server sends none. Callbacks fire once with Start
        /// before the file is opened, once per 1024-byte read with the write stream and a fresh
        /// FileInfo, once with End after the response is closed, or once with state -1 and the
        /// exception on failure. localPath needs a directory part, because the folder is created
        /// from it. FileMode.Create truncates any existing file.
        /// </summary>
        public static bool DownloadFile(string url, string localPath, ref long totalBytes, ref long totalDownloadBytes, IDownloadFile download)
        {
            bool result;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                totalBytes = response.ContentLength;
                using (Stream responseStream = response.GetResponseStream())
                {
                    //创建本地文件写入流
                    string dir = Path.GetDirectoryName(localPath);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    if (download != null)
                    {
                        download.Callback(ref totalBytes, ref totalDownloadBytes, responseStream, null, response, null, (int)DownloadStatus.Start, null);
                    }
                    using (Stream stream = new FileStream(localPath, FileMode.Create))
                    {
                        // The counter is reset here, so a caller reusing the same variable across
                        // downloads starts from zero each time.
                        totalDownloadBytes = 0;
                        byte[] bArr = new byte[1024];
                        int size;
                        if (responseStream != null)
                        {
                            size = responseStream.Read(bArr, 0, bArr.Length);
                            while (size > 0)
                            {
                                totalDownloadBytes += size;
                                stream.Write(bArr, 0, size);
                                if (download != null)
                                {
                                    download.Callback(ref totalBytes, ref totalDownloadBytes, responseStream, stream, response, new System.IO.FileInfo(localPath), (int)DownloadStatus.ICING, null);
                                }
                                size = responseStream.Read(bArr, 0, bArr.Length);
                            }
                        }
                        stream.Flush();
                        stream.Close();
                    }
                    if (responseStream != null)
                    {
                        responseStream.Flush();
                        responseStream.Close();
                    }
                }
                response.Close();
                result = true;
                if (download != null)
                {
                    download.Callback(ref totalBytes, ref totalDownloadBytes, null, null, response, new System.IO.FileInfo(localPath), (int)DownloadStatus.End, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                result = false;
                if (download != null)
                {
                    download.Callback(ref totalBytes, ref totalDownloadBytes, null, null, null, new System.IO.FileInfo(localPath), -1, ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Divides by 1024 while the value exceeds 1024, up to TB, and formats with two decimals in
        /// the current culture. 1536 gives 1.50KB; exactly 1024 is not above the threshold and
        /// stays in bytes, as 1,024.00B under en-US formatting. Values at or beyond 1024 TB stay in
        /// TB.
        /// </summary>
        public static string GetStorageText(long orisize)
        {
            double size = orisize;

            string type = "B";

            if (size > 1024)
            {
                size /= 1024;
                type = "KB";
            }

            if (size > 1024)
            {
                size /= 1024;

                type = "MB";
            }

            if (size > 1024)
            {
                size /= 1024;
                type = "GB";
            }

            if (size > 1024)
            {
                size /= 1024;
                type = "TB";
            }

            return $"{size:N2}{type}";
        }

        // request administrator privileged
        public const int BCM_FIRST = 0x1600;     // Button control messages
        /// <summary>
        /// Button message that, sent with SendMessage and a nonzero wParam, shows the UAC shield on
        /// a button.
        /// </summary>
        public const int BCM_SETSHIELD = (BCM_FIRST + 0x000C);

        /// <summary>
        /// Flags for SHGetStockIconInfo; combining ICON with SMALLICON asks for a small icon handle
        /// in hIcon.
        /// </summary>
        [Flags]
        public enum SHGSI : uint
        {
            SHGSI_ICON = 0x000000100,
            SHGSI_SMALLICON = 0x000000001
        }

        public enum SHSTOCKICONID : uint
        {
            SIID_SHIELD = 77
        }

        /// <summary>
        /// Must match the native layout, and cbSize has to be set to the marshalled size of this
        /// struct before the call. szPath is a fixed 260-character inline buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHSTOCKICONINFO
        {
            public UInt32 cbSize;
            public IntPtr hIcon;
            public Int32 iSysIconIndex;
            public Int32 iIcon;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szPath;
        }

        /// <summary>
        /// Fills psii for the requested stock icon. It returns an HRESULT, where 0 means success.
        /// An icon handle returned in hIcon belongs to the caller and is released with DestroyIcon.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int SHGetStockIconInfo(SHSTOCKICONID siid, SHGSI uFlags, ref SHSTOCKICONINFO psii);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// windows user32.dll 消息发送函数
        /// </summary>
        /// <param name="hWnd">窗口连柄</param>
        /// <param name="msg">消息</param>
        /// <param name="wParam">消息附加信息</param>
        /// <param name="lParam">消息附加信息</param>
        [DllImport("user32", EntryPoint = "SendMessage")]
        public static extern uint SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);
    }
}
