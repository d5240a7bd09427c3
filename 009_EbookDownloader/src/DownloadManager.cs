/*
 * Runs a two-stage pipeline: AddtoQueue builds a ResourceInfo and hands it to the Downloader,
 * whose worker thread fetches it into a temp cache and raises DownloadCompleted, which this class
 * forwards to the Encryptor's queue. The encryptor thread then writes the encrypted file and
 * reports back through OnUpdateDataBase and OnMessageCallback. Both workers keep a reference to
 * this manager and raise its two public events from their own background threads, so handlers must
 * not assume the caller's thread. Start recovers leftover update files before starting the
 * workers, and Dispose tears down the downloader before the encryptor.
 */
using Ebook.Downloader.Interfaces;
using Ebook.DataBase.Entity.DB;
using Ebook.Utils;
using System;
using System.IO;
using Ebook.DataBase;
using Ebook.Infrastructure.Communicator;
using System.Linq;

namespace Ebook.Downloader
{
    /// <summary>
    /// The obj payload depends on the type: a DownloadedElement for DownloadSuccess, the resource
    /// url for DownlaodFailed, and null for DownloadThreadStopped.
    /// </summary>
    public delegate void MessageCallbackEvent(MessageType type, object obj);
    public enum MessageType
    {
        DownloadSuccess = 0,
        DownlaodFailed = 1,
        DownloadThreadStopped = 2
    }

    public delegate bool UpdateDataBaseEvent(ResourceInfo info, OperationType type);

    // 下载管线类
    public class DownloadManager : IDisposable
    {
        private IEncryptor _encryptor;
        private IDownloader _downloader;

        public event UpdateDataBaseEvent UpdateDataBase;
        public event MessageCallbackEvent MessageCallback;
        public DownloadManager()
        {
            // Subscribing the encryptor to DownloadCompleted is what links the two stages; without
            // it, downloaded files would stay in the temp cache.
            _encryptor = new Encryptor(this);
            _downloader = new Downloader(this);
            _downloader.DownloadCompleted += new DownloadEventHandler(OnDownloadCompleted);
        }

        // 开始
        public void Start()
        {
            // Runs once the owner has subscribed UpdateDataBase, so applied updates are recorded.
            HandleNotUpdatedFile();
            _encryptor.Start();
            _downloader.Start();
            LogHelper.Debug("Download manager start successful");
        }

        // 停止
        public void Stop()
        {
            _encryptor.Stop();
            _downloader.Stop();
            LogHelper.Debug("Download manager stop successful");
        }

        internal void OnUpdateDataBase(ResourceInfo info, OperationType type)
        {
            if (UpdateDataBase != null)
            {
                UpdateDataBase(info,type);
            }
        }

        private void OnDownloadCompleted(ResourceInfo info)
        {
            _encryptor.Enqueue(info);
        }

        // 消息回调
        internal void OnMessageCallback(MessageType type, object obj = null)
        {
            if (MessageCallback != null)
            {
                MessageCallback(type, obj);
            }
        }

        // 加入到下载队列
        public void AddtoQueue(string bookId, string url, bool isUpdate = false, bool isFront = true)
        {
            ResourceInfo info = new ResourceInfo();
            info.url = url;
            info.book_id = bookId;
            // The id is the MD5 of the url, so queuing the same url twice yields the same id,
            // which QueueManager uses to reuse the entry already queued.
            info.id = EncryptHelper.GetMd5(url);
            info.IsUpdate = isUpdate;
            _downloader.AddtoQueue(info, isFront);
        }

        #region Dispose
        public void Dispose()
        {
            // The downloader goes first: its Dispose stops and joins its thread, so no further
            // DownloadCompleted can reach the encryptor while the encryptor is being stopped.
            if (_downloader != null)
            {
                _downloader.DownloadCompleted -= new DownloadEventHandler(OnDownloadCompleted);
                _downloader.Dispose();
                _downloader = null;
            }
            _encryptor?.Dispose();
            _encryptor = null;
        }
        #endregion

        /// <summary>
        /// 处理未完成更新的文档
        /// </summary>
        public void HandleNotUpdatedFile()
        {
            // With no staging folder there can be nothing left to recover, so the folder is only
            // created.
            if (!Directory.Exists(PathConst.UpdatePath))
            {
                Directory.CreateDirectory(PathConst.UpdatePath);
                return;
            }
            DirectoryInfo folder = new DirectoryInfo(PathConst.UpdatePath);
            foreach (FileInfo file in folder.GetFiles())
            {
                // The book id holds '_' itself (tb_xxx_xxx_xxx), so the resource id follows the
                // last one.
                string name = Path.GetFileName(file.FullName);
                int split = name.LastIndexOf('_');
                string[] strs = split > 0 ? new[] { name.Substring(0, split), name.Substring(split + 1) } : new[] { name };
                // A name with no '_' or one starting with '_' gives a single part and is deleted
                // below; for example "tb_1_2_abc" gives book id "tb_1_2" and resource id "abc".
                if (strs.Count() == 2)
                {
                    ResourceInfo rInfo = new ResourceInfo();
                    rInfo.book_id = strs[0];
                    rInfo.url = "";
                    rInfo.id = strs[1];
                    string strSavePath = string.Format(@"{0}{1}\{2}", PathConst.DataPath, EncryptHelper.GetMd5(strs[0]), strs[1]);
                    try
                    {
                        // The staged file is deleted only after the copy succeeds; if the copy
                        // fails, the file stays and is tried again on the next Start. The url is
                        // left empty because only the file name is known here.
                        File.Copy(file.FullName, strSavePath, true);
                        File.Delete(file.FullName);
                        rInfo.status = (int)DownloadStatus.Downloaded;
                        rInfo.path = strSavePath;
                        OnUpdateDataBase(rInfo, OperationType.Replace);
                    }
                    catch(Exception e)
                    {
                        LogHelper.Error(string.Format("替换文件失败: {0}", strSavePath));
                        LogHelper.Error(e.ToString());
                    }
                }
                else
                {
                    try
                    {
                        File.Delete(file.FullName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
