/*
 * Starts and stops an nginx bundled under the app folder and keeps the first rtmp server's listen
 * port in its config on a free port, reporting that port to a local HTTP service. Run checks for
 * an nginx process under the app folder; if one is running, it only reads the configured port and
 * reports it once. Otherwise a background thread lets UpdateConfigFilePort rewrite the port, which
 * blocks in NotifyPortChanged until the service accepts it, and then launches nginx unless Stop
 * has run. Stop sets isStop, which ends the notify retry loop and prevents a pending launch, and
 * then shuts nginx down.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CourseTray.Utils;
using CourseCommon.Utils;
using Newtonsoft.Json;

namespace CourseTray
{
    public class NginxManager
    {
        /// <summary>
        /// Range searched for a free rtmp port; a configured port outside 0–45000 is first moved to
        /// 41000.
        /// </summary>
        public static readonly int AvailablePortMin = 41000;
        public static readonly int AvailablePortMax = 45000;
        /// <summary>
        /// A configured port equal to this one is kept if it is free, instead of being moved into
        /// the normal range.
        /// </summary>
        public static readonly int CompatibilityPort = 61935;

        private static readonly log4net.ILog debugLogger = log4net.LogManager.GetLogger("DebugLog");
        private static readonly log4net.ILog errorLogger = log4net.LogManager.GetLogger("ErrorLog");

        /// <summary>
        /// Set by Stop and cleared by Run; it ends the retry loop in NotifyPortChanged and prevents
        /// nginx from being started.
        /// </summary>
        private bool isStop = false;

        public const string NginxProcessName = "nginx";

        public static string NGINX_PATH
        {
            get { 
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "moudle\\nginx\\nginx.exe");
            }
        }

        public static string NGINX_CONFIG_PATH
        {
            get {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "moudle\\nginx\\conf\\nginx.conf");
            }
        }

        public bool IsRunning
        {
            get
            {
                // Counts as running only if a process named nginx has an executable directory
                // containing the app base directory; both are compared in lower case. Processes
                // whose module path cannot be read throw, and the catch skips them.
                bool retValue = false;
                var nginxprocesses = Process.GetProcesses();
                foreach (var p in nginxprocesses)
                {
                    try
                    {
                        if (p.ProcessName.Equals(NginxProcessName, StringComparison.OrdinalIgnoreCase))
                        {
                            var dir = Path.GetDirectoryName(p.MainModule.FileName)?.ToLower() ?? "";
                            var exePath = AppDomain.CurrentDomain.BaseDirectory?.ToLower() ?? "";
                            if (dir.Contains(exePath))
                            {
                                retValue = true;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }

                return retValue;
            }
        }

        /// <summary>
        /// 从指定端口开始，到指定端口为止，查找可以监听的最小的端口，如果没找到，返回-1
        /// </summary>
        /// <param name="startPort">起始端口</param>
        /// <param name="endPort">结束端口</param>
        /// <returns>可用的端口，没找到时返回-1</returns>
        public static int GetAvailablePort(int startPort, int endPort = 65535)
        {
            // Tries to bind a TCP socket on all IPv4 interfaces for each port in turn and returns
            // the first one that binds. For example, with 41000 taken and 41001 free, a search
            // from 41000 returns 41001; if none binds, the result is -1.
            int retPort = -1;
            for (int port = startPort; port <= endPort; port++)
            {
                try
                {
                    var sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    var ep = new IPEndPoint(IPAddress.Parse("0.0.0.0"), port);
                    sock.Bind(ep);
                    sock.Close();
                    retPort = port;
                    break;
                }
                catch (Exception)
                {
                    continue;
                }
            }

            return retPort;
        }

        public string RepalceAt(ref string str, int startIndex, int length, string newValue)
        {
            // Replaces up to length characters starting at startIndex with newValue, cutting the
            // length at the end of the string, and writes the result back through ref as well as
            // returning it.
            return str = str.Remove(startIndex, Math.Min(length, str.Length - startIndex)).Insert(startIndex, newValue);
        }

        public void UpdateConfigFilePort(bool isCheck = true)
        {
            // 默认读取的是rtmp listen端口
            const string strListen = "listen";
            // The text between the previous position and each "listen", with whitespace removed,
            // must end with this. So "rtmp {\n server {\n listen 41000;" matches, but a listen
            // placed after other directives in the block does not.
            const string strRtmpServer = "rtmp{server{";

            string path = NGINX_CONFIG_PATH;
            if (File.Exists(path))
            {
                int startIndex = 0;
                int port = AvailablePortMin;

                string fileContent = File.ReadAllText(path);
                while (true)
                {
                    // Each pass finds the next "listen" after startIndex; the loop ends when none
                    // is left or after the first matching rtmp listen is handled.
                    var findIndex = fileContent.IndexOf(strListen, startIndex);
                    if (findIndex == -1)
                    {
                        break;
                    }

                    // 确保前面是"rtmp{server{"
                    var beforeContent = fileContent.Substring(startIndex, findIndex - startIndex).Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "");
                    if (beforeContent.EndsWith(strRtmpServer))
                    {
                        var semicolonIndex = fileContent.IndexOf(";", findIndex);
                        var currentStartIndex = findIndex + strListen.Length;
                        // The port text lies between the keyword and the next semicolon, and only
                        // that span is replaced when the file is rewritten.
                        var numberStr = fileContent.Substring(currentStartIndex, semicolonIndex - currentStartIndex).Trim();
                        int number = -1;
                        Int32.TryParse(numberStr, out number);
                        if (number != CompatibilityPort)
                        {
                            if (number > AvailablePortMax || number < 0)
                            {
                                number = AvailablePortMin;
                            }

                            if (isCheck)
                            {
                                // The file is rewritten only when the free port differs from
                                // the configured one. For example, "listen 41000;" with 41000
                                // busy becomes "listen 41001;", and "listen 50000;" becomes
                                // "listen 41000;".
                                port = GetAvailablePort(number, AvailablePortMax);
                                if (numberStr != port.ToString())
                                {
                                    RepalceAt(ref fileContent, currentStartIndex, semicolonIndex - currentStartIndex, " " + port);
                                    File.WriteAllText(path, fileContent);
                                    debugLogger.Debug("NginxManager: modify nginx port to " + port);
                                }

                                NotifyPortChanged(port);
                            }
                        }

                        // 兼容端口
                        else
                        {
                            if (isCheck)
                            {
                                // Checks only whether the compatibility port itself is free; if it
                                // is, the port is kept and reported by the first-notify block at
                                // the end.
                                port = GetAvailablePort(number, CompatibilityPort);
                                if (port < 0)
                                {
                                    // When the compatibility port is taken, the first free port
                                    // from 41000 replaces it in the file and is reported.
                                    port = GetAvailablePort(AvailablePortMin, AvailablePortMax);
                                    if (number != port)
                                    {
                                        RepalceAt(ref fileContent, currentStartIndex, semicolonIndex - currentStartIndex, " " + port);
                                        File.WriteAllText(path, fileContent);
                                        debugLogger.Debug("NginxManager: modify nginx port to " + port);
                                    }

                                    NotifyPortChanged(port);
                                }
                            }
                        }

                        // Only the first rtmp listen that matches is handled. In read-only mode,
                        // port takes the configured value so that value is what gets reported.
                        if (isCheck)
                        {
                            break;
                        }
                        else
                        {
                            port = number;
                            break;
                        }
                    }
                    else
                    {
                        // Moves past this non-matching "listen" so the next search, and the text
                        // checked before the next match, start after it.
                        startIndex = findIndex + strListen.Length + 1;
                    }
                }

                // Reports the port if nothing has been reported yet. This covers read-only mode, a
                // free compatibility port, and a config with no matching listen, where 41000 is
                // reported.
                if (isFirstNotifyPort)
                {
                    NotifyPortChanged(port);
                }
            }
        }

        /// <summary>
        /// Cleared by the first NotifyPortChanged call and not set again here, so Run reports the
        /// port of an nginx that was already running only once.
        /// </summary>
        private bool isFirstNotifyPort = true;
        /// <summary>
        /// Blocks and retries once a second until the service answers with status 1 or Stop sets
        /// isStop. For port 41002, info is {"port": 41002}, sent unencoded in the query.
        /// </summary>
        private void NotifyPortChanged(int newPort)
        {
            isFirstNotifyPort = false;
            string info = string.Format("{{\"port\": {0}}}", newPort);
            string url = "http://127.0.0.1:40080//updateNginxPort?info=" + info;
            while(!isStop)
            {
                try
                {
                    // Expects a JSON response with status and msg. A null result, a status other
                    // than 1, or any exception is logged, and the request is retried after one
                    // second.
                    var retVal =
                        JsonConvert.DeserializeObject<MSSendCmdResponse>(
                            HttpHelper.GetResponseString(url));
                    if (retVal != null)
                    {
                        if (retVal.status == 1)
                        {
                            debugLogger.Debug("NginxManager:NotifyPortChanged success");
                            break;
                        }
                        else
                        {
                            debugLogger.Debug("NginxManager:NotifyPortChanged failed:response msg:" + retVal.msg);
                        }
                    }
                    else
                    {
                        debugLogger.Debug("NginxManager:NotifyPortChanged has no response");
                    }
                }
                catch (Exception e)
                {
                    debugLogger.Error("NginxManager:NotifyPortChanged error:" + e);
                    errorLogger.Error("NginxManager:NotifyPortChanged error:" + e);
                }
                Thread.Sleep(1000);
            }
        }

        public void Run()
        {
            // An nginx that is already running keeps its config file; the port is only read and
            // reported, on a background thread because reporting may block.
            if (IsRunning)
            {
                if(isFirstNotifyPort)
                {
                    Thread check = new Thread(() =>
                    {
                        UpdateConfigFilePort(false);
                    });
                    check.IsBackground = true;
                    check.Start();
                }
                return;
            }

            // Nothing is started when the bundled executable is missing.
            if (!File.Exists(NginxManager.NGINX_PATH)) return;

            // Cleared so that an earlier Stop does not stop this start from reporting the port and
            // launching nginx.
            isStop = false;
            Thread t = new Thread(() =>
            {
                UpdateConfigFilePort();
                // A Stop during the port update, including the blocking notify loop, prevents
                // nginx from being launched.
                if (!isStop)
                {
                    var process = new Process
                    {
                        StartInfo =
                        {
                            FileName = NginxManager.NGINX_PATH,
                            UseShellExecute = false,
                            WorkingDirectory = Path.GetDirectoryName(NGINX_PATH),
                            CreateNoWindow = true,
                        }
                    };
                    process.Start();
                }
            });
            // A background thread, so a notify loop still retrying does not keep the process alive
            // on exit.
            t.IsBackground = true;
            t.Start();
        }

        public void Stop()
        {
            // Set before anything else so a pending Run thread stops retrying and does not launch
            // nginx.
            isStop = true;
            if (!IsRunning) return;
            string exePath = NginxManager.NGINX_PATH;
            if (File.Exists(exePath))
            {
                // Runs the bundled nginx with "-s stop" so the running instance shuts itself down,
                // and does not wait for it.
                var process = new Process
                {
                    StartInfo =
                    {
                        FileName = exePath,
                        Arguments = "-s stop",
                        UseShellExecute = false,
                        WorkingDirectory = Path.GetDirectoryName(exePath),
                        CreateNoWindow = true,
                    },
                };
                process.Start();
            }
            else
            {
                // Without the executable there is no stop command to run, so every process named
                // nginx is killed, including any outside the app folder.
                var processes = Process.GetProcesses();
                foreach (var p in processes)
                {
                    if (p.ProcessName.Equals(NginxProcessName, StringComparison.OrdinalIgnoreCase))
                    {
                        p.Kill();
                    }
                }
            }
        }
    }
}
