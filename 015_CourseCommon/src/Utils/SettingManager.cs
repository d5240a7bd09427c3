using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace CourseCommon.Utils
{
    /// <summary>
    /// Loads the settings file into Global.
    /// </summary>
    public static class SettingManager
    {
        /// <summary>The settings file; its root's child elements are named after the Global settings.</summary>
        public static string SettingFile = AppDomain.CurrentDomain.BaseDirectory + "config\\udpcs_setting.xml";

        private static bool? _loaded;

        /// <summary>
        /// Reads the settings file into Global, unless it was read before and reload is false.
        /// Returns false, keeping every default, when the file is missing or bad.
        /// </summary>
        public static bool Initialize(bool reload)
        {
            if (_loaded.HasValue && !reload)
            {
                return _loaded.Value;
            }
            _loaded = Load();
            return _loaded.Value;
        }

        private static bool Load()
        {
            var values = new Dictionary<string, string>();
            try
            {
                if (!File.Exists(SettingFile))
                {
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(SettingFile);
                foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                {
                    if (n is XmlElement && !string.IsNullOrWhiteSpace(n.InnerText))
                    {
                        values[n.Name.ToLowerInvariant()] = n.InnerText.Trim();
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            // Nothing is set before the whole file has been read, so a bad file changes nothing.
            string value;
            if (values.TryGetValue("api_host", out value)) Global.API_HOST = value;
            if (values.TryGetValue("api_web_host", out value)) Global.API_WEB_HOST = value;
            if (values.TryGetValue("miniserver_host", out value)) Global.MINISERVER_HOST = value;
            if (values.TryGetValue("anupd_path", out value)) Global.ANUPD_PATH = FullPath(value);
            if (values.TryGetValue("courseserver_path", out value)) Global.COURSESERVER_PATH = FullPath(value);
            if (values.TryGetValue("upgrade_url", out value)) Global.UPGRADE_URL = value;
            return true;
        }

        private static string FullPath(string path)
        {
            return Path.IsPathRooted(path) ? path : AppDomain.CurrentDomain.BaseDirectory + path;
        }
    }
}
