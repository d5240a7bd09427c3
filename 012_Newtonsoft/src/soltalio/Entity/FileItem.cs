/*
 * Tracks one file from the update manifest through checking, downloading and installing. Load
 * fills the item from an XML element and hashes the existing target and any downloaded copy. The
 * computed flags compare those hashes with the manifest hash. Download passes the item to
 * Util.DownloadFile and keeps the UI so that Callback can report progress and rehash the file when
 * it finishes. Install backs up the target, copies the downloaded file over it and deletes the
 * download. Load must run first, and a download must exist before Install does anything.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using ixvitix;

namespace soltalio.Entity
{
    class FileItem : Util.IDownloadFile
    {
        /// <summary>
        /// UI used by Callback. Only Download assigns it, so it stays null and progress goes
        /// unreported until a download starts.
        /// </summary>
        private IMainWindowUI _mainWindowUI = null;

        public string Name { get; private set; }

        public long Bytes { get; private set; }

        public string Ext { get; private set; }

        public string MD5 { get; private set; }

        public string Version { get; private set; }

        public string Url { get; private set; }

        public string Path { get; private set; }

        public string LocalMD5 { get; private set; }

        public string LocalVersion { get; private set; }

        public string DownloadFile { get; private set; }

        public string DownloadFileMD5 { get; private set; }

        public string BackupFile { get; private set; }

        /// <summary>
        /// 不需要更新
        /// </summary>
        public bool NoUpdate
        {
            // The target counts as current when the manifest hash is present and matches the local
            // hash ignoring case, for example "AB12" and "ab12". With no local file, LocalMD5 is
            // null and this is false.
            get => !string.IsNullOrEmpty(MD5) && MD5.Equals(LocalMD5, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 已经下载了
        /// </summary>
        public bool Downloaded
        {
            // True only when both hashes are present and the downloaded copy's hash matches the
            // manifest hash ignoring case.
            get => !string.IsNullOrEmpty(DownloadFileMD5) && !string.IsNullOrEmpty(MD5) && DownloadFileMD5.Equals(MD5, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 需要下载
        /// </summary>
        public bool NeedDownload
        {
            // An item needs downloading only when neither the target nor a downloaded copy matches
            // the manifest. Because Downloaded makes this false, the two flags never hold
            // together.
            get => !NoUpdate && !Downloaded;
        }

        /// <summary>
        /// 需要安装
        /// </summary>
        public bool NeedInstall
        {
            // Install is needed when a matching downloaded copy exists and its hash differs from
            // the target's. A missing target, with LocalMD5 null, counts as different.
            get => Downloaded && !string.IsNullOrEmpty(DownloadFileMD5) && !DownloadFileMD5.Equals(LocalMD5, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Load sets this false and a successful Install sets it true; Install then returns early
        /// on later calls.
        /// </summary>
        public bool Installed { get; private set; }

        /// <summary>
        /// Every attribute read here must exist, or indexing yields null and .Value throws; bytes
        /// must parse as a long. The same path attribute is resolved against the instance, download
        /// and backup folders, so all three files share one relative layout.
        /// </summary>
        public void Load(XmlElement node, string versionFiles, string instancePath, string downloadPath, string backupPath)
        {
            Name = node.Attributes["name"].Value;
            Bytes = long.Parse(node.Attributes["bytes"].Value);
            Ext = node.Attributes["ext"].Value;
            MD5 = node.Attributes["md5"].Value;
            Version = node.Attributes["version"].Value;
            // The {version_files} placeholder is replaced by the expanded value passed in from
            // VersionSetting.
            Url = node.Attributes["url"].Value.Replace("{version_files}", versionFiles);
            Path = ResolvePath(node.Attributes["path"].Value, instancePath);
            DownloadFile = ResolvePath(node.Attributes["path"].Value, downloadPath);
            BackupFile = ResolvePath(node.Attributes["path"].Value, backupPath);

            // Hash and version are read only when the target exists. On a new item they otherwise
            // stay null, which NoUpdate and NeedInstall treat as no match.
            if (File.Exists(Path))
            {
                LocalMD5 = Util.GetFileMD5(Path);
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(Path);
                LocalVersion = info.FileVersion;
            }

            // A download left over from an earlier run is hashed here, so Downloaded can make
            // NeedDownload skip fetching it again.
            if (File.Exists(DownloadFile))
            {
                DownloadFileMD5 = Util.GetFileMD5(DownloadFile);
            }

            Installed = false;
        }

        /// <summary>
        /// Replaces {instance} with basePath, makes the result absolute and requires it to lie
        /// under basePath. For example, base C:\App with {instance}\bin\a.dll gives
        /// C:\App\bin\a.dll, while {instance}\..\a.dll gives C:\a.dll and throws
        /// InvalidDataException.
        /// </summary>
        private static string ResolvePath(string template, string basePath)
        {
            // The base gets exactly one trailing separator, so C:\App2\x does not pass as being
            // under C:\App; a path equal to the base itself is therefore rejected. An empty
            // basePath stands for the current directory.
            string baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            // A template without {instance} resolves against the current directory and passes only
            // if that lands under the base.
            string full = System.IO.Path.GetFullPath(template.Replace("{instance}", basePath));
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("Path outside of base folder: " + template);
            return full;
        }

        /// <summary>
        /// The UI is stored before the call so Callback can reach it. The byte totals start at zero
        /// on every call and are passed by reference to Util.DownloadFile together with this item,
        /// and the result is whatever that call returns.
        /// </summary>
        public bool Download(IMainWindowUI mainWindowUI)
        {
            _mainWindowUI = mainWindowUI;
            long totalBytes = 0;
            long totalDownloadBytes = 0;
            return Util.DownloadFile(Url, DownloadFile, ref totalBytes, ref totalDownloadBytes, this);
        }

        public bool Install(IMainWindowUI mainWindowUI)
        {
            // An item that is already installed, or that has no downloaded file, counts as success
            // without touching the target.
            if (Installed || !File.Exists(DownloadFile))
                return true;
            try
            {
                mainWindowUI?.SetInstallStatus("正在部署:" + Name);
                // Backing up before the overwrite keeps the previous target in BackupFile, and the
                // download is deleted only after the copy succeeds.
                if (File.Exists(Path))
                    Util.FileCopy(Path, BackupFile);

                Util.FileCopy(DownloadFile, Path);
                Util.FileDelete(DownloadFile);

                Installed = true;

            }
            catch (Exception ex)
            {
                // Any failure is logged with the item dump and reported as false. Installed stays
                // false, and if the failure came before the delete, the downloaded file remains
                // for another attempt.
                LogHelper.WriteLine($"Install Error:{this}\n{ex}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs both steps whatever the need flags say, and skips Install when Download reports
        /// failure.
        /// </summary>
        public bool DownloadAndInstall(IMainWindowUI mainWindowUI)
        {
            LogHelper.WriteLine("DownloadAndInstall:" + this);
            if (!Download(mainWindowUI))
                return false;
            return Install(mainWindowUI);
        }

        /// <summary>
        /// Multi-line dump used in this class's log lines and by VersionSetting.Display.
        /// </summary>
        public override string ToString()
        {
            return $"[Name]:{Name}\n" +
                $"[Bytes]:{Bytes}\n" +
                $"[Ext]:{Ext}\n" +
                $"[MD5]:{MD5}\n" +
                $"[Version]:{Version}\n" +
                $"[Url]:{Url}\n" +
                $"[Path]:{Path}\n" +
                $"[LocalMD5]:{LocalMD5}\n" +
                $"[LocalVersion]:{LocalVersion}\n" +
                $"[DownloadFile]:{DownloadFile}\n" +
                $"[DownloadFileMD5]:{DownloadFileMD5}\n" +
                $"[NoUpdate]:{NoUpdate}\n" +
                $"[Downloaded]:{Downloaded}\n" +
                $"[BackupFile]:{BackupFile}";
        }

        /// <summary>
        /// Passes each progress report, with its raw state, to the stored UI. At the end state it
        /// rehashes the download so Downloaded and NeedInstall see the new file; state -1 logs the
        /// exception with the item dump.
        /// </summary>
        public void Callback(ref long totalBytes, ref long totalDownloadBytes, Stream netStream, Stream fileStream, System.Net.HttpWebResponse httpWebResponse, FileInfo fileInfo, int state, Exception ex)
        {
            _mainWindowUI?.SetFileProgress(this, totalBytes, totalDownloadBytes, state);
            if (state == (int)DownloadStatus.End && File.Exists(DownloadFile))
            {
                DownloadFileMD5 = Util.GetFileMD5(DownloadFile);
                LogHelper.WriteLine("Download OK:" + DownloadFile);
            }
            if (state == -1)
            {
                LogHelper.WriteLine($"Download Error:{this}\n{ex}");
            }
        }
    }
}
