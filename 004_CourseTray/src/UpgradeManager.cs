using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using log4net;

namespace CourseTray
{
    /// <summary>
    /// Downloads an upgrade zip into %APPDATA%\ebag\upgrade\, checks it against the size the
    /// server announced and unzips it into the folder of its name, reporting each step, the
    /// progress in percent and the speed in KB/s through the events.
    /// </summary>
    public class UpgradeManager
    {
        public const int DOWNLOAD_GET_REMOTE_FILE_SIZE = 1;
        public const int DOWNLOAD_START = 2;
        public const int DOWNLOAD_COMPLETE = 3;
        public const int DOWNLOAD_ERROR = 4;
        public const int DOWNLOAD_VALIDATE_IN_PROGRESS = 5;
        public const int DOWNLOAD_VALIDATE_ERROR = 6;
        public const int DOWNLOAD_VALIDATE_COMPLETE = 7;
        public const int DOWNLOAD_FILE_CREATE_ERROR = 8;
        public const int DOWNLOAD_UNZIPPING_FILE = 9;
        public const int DOWNLOAD_UNZIPPING_FILE_COMPLETE = 10;
        public const int DOWNLOAD_UNZIPPING_FILE_ERROR = 11;
        public const int DOWNLOAD_CANCEL = 12;

        private static readonly ILog debugLogger = LogManager.GetLogger("DebugLog");

        public event DownloadStatusChangeEvent OnDownloadStatusChange;
        public event DownloadSpeedEvent OnDownloadSpeed;
        public event DownloadProgressEvent OnDownloadProgress;

        public int DownloadStatus { get; private set; }

        /// <summary>
        /// The file name of the URL, e.g. update.zip; it unzips into the folder "update".
        /// </summary>
        public string StrUrlFileName { get; private set; }

        private readonly string m_strUrl;
        private readonly string m_strUpgradeDir;
        private volatile bool m_bCancel;

        public UpgradeManager(string url)
        {
            m_strUrl = url;
            StrUrlFileName = Path.GetFileName(new Uri(url).LocalPath);
            m_strUpgradeDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ebag", "upgrade");
        }

        public void startDownload()
        {
            m_bCancel = false;
            var thread = new Thread(Download);
            thread.IsBackground = true;
            thread.Start();
        }

        public void cancelDownload()
        {
            m_bCancel = true;
        }

        private void SetStatus(int status)
        {
            DownloadStatus = status;
            OnDownloadStatusChange?.Invoke(this, status);
        }

        private void Download()
        {
            string zipPath = Path.Combine(m_strUpgradeDir, StrUrlFileName);
            long received = 0;
            long total;
            SetStatus(DOWNLOAD_GET_REMOTE_FILE_SIZE);
            try
            {
                using (var response = WebRequest.Create(m_strUrl).GetResponse())
                using (var input = response.GetResponseStream())
                {
                    total = response.ContentLength;
                    FileStream output;
                    try
                    {
                        Directory.CreateDirectory(m_strUpgradeDir);
                        output = File.Create(zipPath);
                    }
                    catch (Exception ex)
                    {
                        debugLogger.Error("UpgradeManager: create " + zipPath + " failed:" + ex);
                        SetStatus(DOWNLOAD_FILE_CREATE_ERROR);
                        return;
                    }
                    using (output)
                    {
                        SetStatus(DOWNLOAD_START);
                        var buffer = new byte[64 * 1024];
                        var watch = Stopwatch.StartNew();
                        long lastReceived = 0;
                        int count;
                        while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (m_bCancel)
                            {
                                SetStatus(DOWNLOAD_CANCEL);
                                return;
                            }
                            output.Write(buffer, 0, count);
                            received += count;
                            if (total > 0)
                            {
                                OnDownloadProgress?.Invoke(this, received * 100.0 / total);
                            }
                            if (watch.ElapsedMilliseconds >= 1000)
                            {
                                OnDownloadSpeed?.Invoke(this, (int)((received - lastReceived) * 1000 / watch.ElapsedMilliseconds / 1024));
                                lastReceived = received;
                                watch.Restart();
                            }
                        }
                    }
                }
                SetStatus(DOWNLOAD_COMPLETE);
            }
            catch (Exception ex)
            {
                debugLogger.Error("UpgradeManager: download " + m_strUrl + " failed:" + ex);
                SetStatus(DOWNLOAD_ERROR);
                return;
            }

            SetStatus(DOWNLOAD_VALIDATE_IN_PROGRESS);
            if (received == 0 || (total > 0 && received != total))
            {
                SetStatus(DOWNLOAD_VALIDATE_ERROR);
                return;
            }
            SetStatus(DOWNLOAD_VALIDATE_COMPLETE);

            SetStatus(DOWNLOAD_UNZIPPING_FILE);
            try
            {
                string unzipDir = Path.Combine(m_strUpgradeDir, Path.GetFileNameWithoutExtension(StrUrlFileName));
                if (Directory.Exists(unzipDir))
                {
                    Directory.Delete(unzipDir, true);
                }
                ZipFile.ExtractToDirectory(zipPath, unzipDir);
            }
            catch (Exception ex)
            {
                debugLogger.Error("UpgradeManager: unzip " + zipPath + " failed:" + ex);
                SetStatus(DOWNLOAD_UNZIPPING_FILE_ERROR);
                return;
            }
            SetStatus(DOWNLOAD_UNZIPPING_FILE_COMPLETE);
        }
    }
}
