/*
 * Second pipeline stage: items queued by Enqueue are taken by one background thread, which reads
 * each downloaded temp file whole into memory and encrypts it with EncryptHelper.EncryptBytes. The
 * result is written to the book's data folder, and the temp file is deleted. Completion is
 * reported to the owning DownloadManager, first as a database Replace with status Downloaded and
 * the final path, then as a DownloadSuccess message. An AutoResetEvent wakes the thread when work
 * arrives, and a null queue entry is the exit signal that Stop relies on.
 */
using Ebook.Downloader.Interfaces;
using Ebook.DataBase.Entity.DB;
using Ebook.Utils;
using System;
using System.IO;
using System.Threading;
using System.Collections.Concurrent;

using Ebook.Infrastructure.Communicator;
using System.Diagnostics;
using Ebook.DataBase;

namespace Ebook.Downloader
{
    // 加密类
    public class Encryptor : IEncryptor
    {
        private Thread _workThread;
        private ConcurrentQueue<ResourceInfo> _encryptQueue;
        /// <summary>
        /// Set by each Enqueue; the loop waits only after finding the queue empty, so items queued
        /// while the thread was busy are drained before it waits again.
        /// </summary>
        private EventWaitHandle _waitHandle = new AutoResetEvent(false);
        private DownloadManager _downloadManager;

        public Encryptor(DownloadManager manager)
        {
            _downloadManager = manager;
            _encryptQueue = new ConcurrentQueue<ResourceInfo>();
        }

        #region Thread Functions
        private void EncryptionThread()
        {
            LogHelper.Debug("Encryption thread start.");
            while (true)
            {
                ResourceInfo info = null;
                // 从队列取
                if (_encryptQueue.Count > 0)
                {
                    if (_encryptQueue.TryDequeue(out info) == false)
                        continue;

                    // A null taken here is the stop sentinel; because the queue is FIFO, items
                    // enqueued before Stop are still encrypted first.
                    if (info == null)//收到结束消息
                        break;
                }
                if (info != null)
                {
                    HandleQueue(info);//加密
                }
                else
                {
                    _waitHandle.WaitOne();
                }
            }
            LogHelper.Debug("Encryption thread exit.");
        }
        #endregion
        #region PRIVATE

        private string GetSavePath(ResourceInfo info, bool bFlag = true)
        {
            string bookPath = string.Format(@"{0}{1}", PathConst.DataPath, EncryptHelper.GetMd5(info.book_id));
            if (!Directory.Exists(bookPath))
            {
                Directory.CreateDirectory(bookPath);
            }
            // The final layout is DataPath, then MD5(book_id), a backslash and id. For updates
            // with bFlag set, the file is staged instead as UpdatePath\{book_id}_{id}, the name
            // that DownloadManager.HandleNotUpdatedFile later splits on the last '_'.
            string strSavePath = string.Format(@"{0}\{1}", bookPath, info.id);
            if (bFlag && info.IsUpdate)
            {
                if (!Directory.Exists(PathConst.UpdatePath))
                {
                    Directory.CreateDirectory(PathConst.UpdatePath);
                }
                strSavePath = string.Format(@"{0}\{1}_{2}", PathConst.UpdatePath,info.book_id, info.id);
            }
            return strSavePath;
        }

        // 加密队列中的文件
        private void HandleQueue(ResourceInfo info)
        {
            try
            {
                // A missing temp file means the entry was already processed, for example an entry
                // queued twice; it returns without any callback.
                if (File.Exists(info.download_path) == false)
                {
                    LogHelper.Debug(String.Format("{0} already handled", info.url));
                    return;
                }
                string strSavePath = GetSavePath(info);
                using (FileStream ifs = new FileStream(info.download_path, FileMode.Open))
                {
                    using (MemoryStream reader = new MemoryStream())
                    {
                        ifs.CopyTo(reader);
                        byte[] data = EncryptHelper.EncryptBytes(reader.ToArray());

                        FileStream fs = new FileStream(strSavePath, FileMode.Create);
                        fs.Write(data, 0, data.Length);
                        fs.Close();

                        reader.Close();
                    }
                    ifs.Close();
                }

                File.Delete(info.download_path);

                // 判断是否是更新
                if (info.IsUpdate)
                {
                    string strDest = GetSavePath(info,false);
                    try
                    {
                        // If the copy to the final path fails, the staged file remains in the
                        // update folder and is moved on the next DownloadManager.Start; the temp
                        // file is already deleted by then.
                        File.Copy(strSavePath, strDest, true);
                        File.Delete(strSavePath);
                        strSavePath = strDest;//最终路径更改
                    }
                    catch (Exception e)
                    {
                        LogHelper.Error(e.ToString());
                        _downloadManager.OnMessageCallback(MessageType.DownlaodFailed, info.url);
                        return;
                    }
                }
                info.status = (int)DownloadStatus.Downloaded;
                info.path = strSavePath;
                // The database update is raised before DownloadSuccess, and both are raised on
                // this worker thread.
                _downloadManager.OnUpdateDataBase(info, OperationType.Replace);

                _downloadManager.OnMessageCallback(MessageType.DownloadSuccess, new DownloadedElement(info.url, info.path));
            }
            catch (Exception ex)
            {
                LogHelper.Error("HandleQueue:\n" + ex.ToString());
                _downloadManager.OnMessageCallback(MessageType.DownlaodFailed, info.url);
            }
        }
        #endregion

        #region IEncryptor 成员

        // 加入队列
        public void Enqueue(ResourceInfo info)
        {
            _encryptQueue.Enqueue(info);
            _waitHandle.Set();
        }
        #endregion

        #region IDispose 成员
        public void Dispose()
        {
            Stop();
            _waitHandle = null;
            _encryptQueue = null;
        }
        #endregion

        #region IComponents 成员
        public void Start()
        {
            if (_workThread == null)
            {
                _workThread = new Thread(new ThreadStart(EncryptionThread));
                _workThread.IsBackground = true;
                _workThread.Start();
            }
        }

        public void Stop()
        {
            if (_workThread != null)
            {
                // Enqueue(null) both queues the sentinel and sets the event, so a waiting thread
                // wakes and exits after draining earlier items.
                Enqueue(null);
                _workThread.Join();
                _workThread = null;
            }
        }
        #endregion
    }
}
