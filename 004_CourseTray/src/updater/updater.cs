/*
 * Starts another executable that is named in a JSON config file stored beside this assembly. The
 * constructor finds the assembly's directory and reads updater.conf from there. Start then
 * launches the configured program without a window, using that directory as its working directory.
 * Failures are logged rather than thrown. If the config cannot be read, exe_name stays null, and
 * Path.GetFullPath throws an exception that startProcess catches and logs.
 */
using log4net;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace updater
{
    class updater
    {

        private static readonly ILog errorLogger = LogManager.GetLogger("ErrorLog");
        private static readonly ILog debugLogger = LogManager.GetLogger("DebugLog");

        /// <summary>
        /// Directory of the executing assembly, ending in a separator.
        /// </summary>
        string rootPath = null;
        /// <summary>
        /// Full path of the program to launch. It is null until readConf succeeds.
        /// </summary>
        string exe_name=null;


        public updater()
        {
            debugLogger.Debug("----- updater -------");

            Assembly curAssembly = Assembly.GetExecutingAssembly();
            string webpath = curAssembly.Location;
            // Cuts the assembly file name off its location and keeps the trailing separator, so
            // config and exe names can be appended directly.
            rootPath = Path.GetDirectoryName(webpath) + Path.DirectorySeparatorChar;
            this.readConf();
        }
        /**
         * 功能：读取 updater.conf    文件配置信息
         */
        public void readConf()
        {
            try
            {
                string configFileName = "updater.conf";
                debugLogger.Debug("conigFileName=" + this.rootPath + configFileName);
                // The config must be UTF-8 JSON with an "updater" object. A missing file, bad JSON
                // or a missing object throws, and the exception is logged as a warning.
                JObject configJson = (JObject)JObject.Parse(File.ReadAllText((this.rootPath + configFileName), Encoding.UTF8))["updater"];
                // exe_name is taken as relative to rootPath. For example, "app.exe" becomes
                // rootPath + "app.exe".
                this.exe_name = this.rootPath + configJson["exe_name"];
            }
            catch (Exception e)
            {
                debugLogger.Warn("updater error", e);
            }
        }

        public void Start()
        {
            startProcess(this.rootPath, this.exe_name, "");


        }

        public void startProcess(string rootPath, string p, string args)
        {
            try
            {
                // With UseShellExecute false, FileName must name an executable directly.
                // CreateNoWindow suppresses a console window for console programs.
                var proc = new Process
                {
                    StartInfo =
                    {
                        FileName = Path.GetFullPath(p),

                        Arguments = args,

                        UseShellExecute = false,

                        WorkingDirectory = Path.GetFullPath(rootPath),

                        CreateNoWindow = true,
                    }
                };
                proc.Start();
            }
            catch (Exception ex)
            {
                debugLogger.Debug("-----startProcess-------", ex);
            }
        }

    }
}
