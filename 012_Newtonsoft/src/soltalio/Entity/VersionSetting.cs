/*
 * Reads the update manifest, builds one FileItem for each listed file, and sums up what the update
 * needs before driving downloads and installs across those items. Load must run first: it fills
 * FileItems, NeedDownloadCount and UpdateStatus, or stops early with UpdatorSelf set when the
 * updater's own file is outdated. Download fetches the needed items on a task and ends by setting
 * the pre-install UI status. Install is a separate synchronous call that installs items whose
 * downloaded copy differs from the target.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using ixvitix;

namespace soltalio.Entity
{
    class VersionSetting
    {
        /// <summary>
        /// Items are kept in manifest order, and Download and Install both walk them in that order.
        /// </summary>
        public List<FileItem> FileItems { get; set; } = new List<FileItem>();

        public string ServerXmlLink { get; private set; }

        public string IgnoreFiles { get; private set; }

        public string IgnoreDirs { get; set; }

        public string VersionFiles { get; set; }

        public string UpdateServer { get; private set; }

        public string TargetPath { get; private set; }

        public string DownloadPath { get; private set; }

        public string BackupPath { get; private set; }

        /// <summary>
        /// Counts the items needing download at Load time; the value is passed to InitTotalProgress
        /// when Download starts.
        /// </summary>
        public int NeedDownloadCount { get; private set; }

        /// <summary>
        /// Summarizes the result of Load: None when nothing needs work, Downloaded when only
        /// finished downloads await install, NeedUpdate once any item still needs fetching, and
        /// UpdateSelf when the updater's own file is outdated.
        /// </summary>
        public UpdateStatus UpdateStatus { get; private set; }

        /// <summary>
        /// Holds the updater's own item when Load found it outdated; that item is not added to
        /// FileItems.
        /// </summary>
        public FileItem UpdatorSelf { get; private set; }

        /// <summary>
        /// FileItems, the status and the count are reset first, so a reload does not add to the
        /// results of an earlier one.
        /// </summary>
        public void Load(string serverXmlLink, string updateServer, string targetPath, string downloadPath, string backupPath)
        {
            FileItems.Clear();

            ServerXmlLink = serverXmlLink;
            UpdateServer = updateServer;
            TargetPath = targetPath;
            DownloadPath = downloadPath;
            BackupPath = backupPath;
            UpdateStatus = UpdateStatus.None;
            NeedDownloadCount = 0;

            XmlDocument doc = new XmlDocument();
            // XmlDocument.Load accepts a file path or a URL and throws on unreachable or malformed
            // input.
            doc.Load(ServerXmlLink);
            XmlElement root = doc.DocumentElement;
            // The root must carry ignore_files, ignore_dirs and version_files, or .Value on a null
            // attribute throws. The {update_server} placeholder in version_files becomes
            // UpdateServer.
            IgnoreFiles = root.Attributes["ignore_files"].Value;
            IgnoreDirs = root.Attributes["ignore_dirs"].Value;
            VersionFiles = root.Attributes["version_files"].Value.Replace("{update_server}", UpdateServer);
            // Files come from the root's first child. Each of its children must be an element,
            // because the foreach casts every node to XmlElement.
            foreach (XmlElement node in root.FirstChild.ChildNodes)
            {
                FileItem item = new FileItem();
                item.Load(node, VersionFiles, TargetPath, DownloadPath, BackupPath);

                //如果包含anudp，则更新这个先
                if (item.Name.Equals("soltalio.exe") && !item.NoUpdate)
                {
                    // The name comparison is exact and case-sensitive. Returning here leaves later
                    // manifest entries unloaded, so FileItems and NeedDownloadCount hold only the
                    // entries read before this one.
                    UpdatorSelf = item;
                    UpdateStatus = UpdateStatus.UpdateSelf;

                    LogHelper.WriteLine($"UpdateStatus:{UpdateStatus}");
                    return;
                }
                // NeedUpdate takes precedence: once set, a later Downloaded item cannot lower it,
                // but it overwrites an earlier Downloaded status. For example, items Downloaded,
                // NeedDownload, Downloaded give Downloaded, then NeedUpdate, then NeedUpdate.
                // Items that are already current leave the status unchanged.
                if (item.NeedDownload)
                    UpdateStatus = UpdateStatus.NeedUpdate;
                if (item.Downloaded)
                {
                    if (!UpdateStatus.Equals(UpdateStatus.NeedUpdate))
                    {
                        UpdateStatus = UpdateStatus.Downloaded;
                        LogHelper.WriteLine($"UpdateStatus:{UpdateStatus}");
                    }
                }
                if (item.NeedDownload)
                    NeedDownloadCount++;

                // Every item except the outdated updater is added, whether it is current or not.
                FileItems.Add(item);
            }
        }

        /// <summary>
        /// Returns right after starting the task, so callers learn the outcome only through the UI
        /// statuses set inside it.
        /// </summary>
        public void Download(IMainWindowUI mainWindow)
        {
            mainWindow?.SetUIStatus(MainWindow.UIStatus.UpdateDownload);
            mainWindow?.InitTotalProgress(NeedDownloadCount);
            // The UI calls inside this block are made from the task's thread.
            Task.Factory.StartNew(() =>
            {
                foreach (FileItem item in FileItems)
                {
                    // NeedDownload is read at loop time, so items already downloaded, including
                    // those present since Load, are skipped.
                    if (item.NeedDownload)
                    {
                        // The first failed item ends the loop: later items are not attempted and
                        // the pre-install status is not set.
                        if (!item.Download(mainWindow))
                        {
                            LogHelper.WriteLine("Download Error:\n" + item.Name);
                            mainWindow?.SetUIStatus(MainWindow.UIStatus.UpdateDownloadError);
                            return;
                        }
                    }
                }

                mainWindow?.SetUIStatus(MainWindow.UIStatus.UpdatePreInstall);
            });
        }

        /// <summary>
        /// Runs synchronously, installing items in list order and stopping at the first failure
        /// with the error status; items installed before the failure stay installed. On success it
        /// returns true without setting any further UI status.
        /// </summary>
        public bool Install(IMainWindowUI mainWindow)
        {
            mainWindow?.SetUIStatus(MainWindow.UIStatus.UpdateInstall);
            foreach (FileItem item in FileItems)
            {
                // NeedInstall stays true after an install because DownloadFileMD5 and LocalMD5 are
                // not refreshed, so a repeat call relies on FileItem.Installed to skip the work.
                if (item.NeedInstall)
                {
                    if (!item.Install(mainWindow))
                    {
                        LogHelper.WriteLine("Install Error:\n" + item.Name);
                        mainWindow?.SetUIStatus(MainWindow.UIStatus.UpdateInstallError);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Prints each item followed by a separator line, then the settings themselves, to the
        /// console.
        /// </summary>
        public void Display()
        {
            foreach (FileItem item in FileItems)
            {
                Console.WriteLine(item);
                Console.WriteLine("------------------------------------------------------------------------");
            }
            Console.WriteLine(this);
        }

        /// <summary>
        /// Settings summary used by Display; it does not include the item list.
        /// </summary>
        public override string ToString()
        {
            return $"[ServerXmlLink]:{ServerXmlLink}\n" +
                $"[IgnoreFiles]:{IgnoreFiles}\n" +
                $"[IgnoreDirs]:{IgnoreDirs}\n" +
                $"[VersionFiles]:{VersionFiles}\n" +
                $"[UpdateServer]:{UpdateServer}\n" +
                $"[TargetPath]:{TargetPath}\n" +
                $"[DownloadPath]:{DownloadPath}\n" +
                $"[BackupPath]:{BackupPath}\n" +
                $"[UpdateStatus]:{UpdateStatus}";
        }
    }
}
