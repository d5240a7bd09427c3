/*
 * Single-threaded HTTP fetcher: a background thread polls a QueueManager every 100 ms and
 * downloads each head entry into a temp cache file named by the url's MD5. When a partial file
 * exists, it resumes with a Range request, and it checks the result against the server ETag. Each
 * item gets up to three attempts, and a finished item is marked Downloaded and passed on through
 * DownloadCompleted. A result of -1 stops the thread and raises DownloadThreadStopped, while other
 * failures drop the item and continue. The volatile _isRunning flag is shared between Stop and the
 * worker and is checked between buffer reads.
 */
using Ebook.Downloader.Interfaces;
using Ebook.Utils;
using System;
using System.Net;
using System.IO;
using System.Threading;

using Ebook.DataBase.Entity.DB;

namespace Ebook.Downloader
{
    public class Downloader : IDownloader
    {
        private static readonly int BufferSize = 32768;

        /// <summary>
        /// Set true by the worker thread itself and cleared by Stop or by the worker on a fatal
        /// result; volatile so the loops in DownloadThread and DownloadFile see the change.
        /// </summary>
        private volatile bool _isRunning;
        private Thread _workThread;
        private QueueManager _queueManager;
        private DownloadManager _downloadManager;

        public event DownloadEventHandler DownloadCompleted;

        public Downloader(DownloadManager manager)
        {
            _downloadManager = manager;
            _queueManager = new QueueManager();

            _workThread = new Thread(new ThreadStart(DownloadThread));
            _workThread.IsBackground = true;
        }

        public void Start()
        {
            if (!_isRunning)
            {
                _workThread.Start();
            }
            LogHelper.Debug("Downloader start successful");
        }
        public void Stop()
        {
            if (_isRunning)
            {
                _isRunning = false;
                // Join waits until the worker leaves its loop; a download in progress stops at its
                // next buffer read and reports code 1.
                _workThread.Join();
            }
            LogHelper.Debug("Downloader stop successful");
        }

        // 加入队列。参数isFront表示是否加入到队列头部。
        public void AddtoQueue(ResourceInfo info, bool isFront = true)
        {
            _queueManager.AddtoQueue(info, isFront);
        }

        #region PRIVATE

        // 得到缓存文件路径
        private string GetCacheFilePath(string url)
        {
            if (!Directory.Exists(PathConst.TempPath))
            {
                Directory.CreateDirectory(PathConst.TempPath);
            }
            return String.Format("{0}{1}", PathConst.TempPath, EncryptHelper.GetMd5(url));
        }

        // 得到文件长度
        private bool GetFileLength(string path, ref long len)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            FileInfo fileInfo = new FileInfo(path);
            len = fileInfo.Length;
            return true;
        }

        // 校验下载文件
        private bool VerifyDownloadFile(ResourceInfo data)
        {
            // Compares the quote-stripped ETag with the MD5 of the downloaded file, with both
            // upper-cased so hex letter case does not matter.
            string remoteMd5 = data.etag.ToUpper();
            string localMd5 = EncryptHelper.GetFileMd5(data.download_path).ToUpper();
            return (remoteMd5 == localMd5);
        }


        // 处理队列线程
        private void DownloadThread()
        {
            LogHelper.Debug("Download thread start.");
            ResourceInfo info = null;
            _isRunning = true;
            while (_isRunning)
            {
                if (_queueManager.IsEmpty)
                {
                    Thread.Sleep(100);
                    continue;
                }

                // The entry stays in the list while it is processed, so QueueManager.AddtoQueue
                // with isFront inserts new items behind it rather than ahead of it.
                info = _queueManager.GetFrontInfo(); // 取队列头部的元素
                // Entries already marked Downloaded are not fetched again and are simply removed
                // below.
                if (info.status == (int)DownloadStatus.Downloading) // 需要下载
                {
                    int ret = DownloadFileAndVerify(info);
                    if (ret == 0) // 成功
                    {
                        info.status = (int)DownloadStatus.Downloaded;
                        if (DownloadCompleted != null)
                        {
                            DownloadCompleted(info);
                        }
                    }
                    else if (ret == -1)
                    {
                        _isRunning = false; // 下载标志 可忽略
                        _downloadManager.OnMessageCallback(MessageType.DownloadThreadStopped);
                        break;//线程终止
                    }
                }
                _queueManager.RemoveFrontInfo(info);
                info = null;
            }
            _queueManager.DownloadList.Clear();
            LogHelper.Debug("Download thread exit.");
        }
        private int DownloadFile(ref ResourceInfo data)
        {
            // Result codes: 0 means the file is complete, 1 means stopped or a non-retryable HTTP
            // status, and -1 means any other failure, including a stream that ended short.
            int ret = -1;
            FileMode netFileMode = FileMode.Create;
            Stream netStream = null;
            FileStream localFileStream = null;
            HttpWebResponse webResponse = null;

            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(data.url);
                webRequest.Proxy.Credentials = CredentialCache.DefaultCredentials;
                webRequest.AllowAutoRedirect = true;
                webRequest.MaximumAutomaticRedirections = 1;
                webRequest.Timeout = 60000;

                long fileLen = 0;
                string savePath = GetCacheFilePath(data.url);
                // Resume check: with a 1000-byte cache file and a 5000-byte remote length, the
                // request asks for bytes from offset 1000 and appends them. Equal lengths return
                // success without requesting the body. A cache file longer than the remote one, or
                // a failed length query, falls through and is overwritten from scratch with
                // FileMode.Create.
                if (GetFileLength(savePath, ref fileLen))
                {
                    long netLen;
                    string netEtag;
                    if (HttpHelper.GetLengthAndEtagByUrl(data.url, out netLen, out netEtag) == true)
                    {
                        if (fileLen < netLen)
                        {
                            webRequest.AddRange(fileLen);
                            netFileMode = FileMode.Append;
                        }
                        else if (fileLen == netLen)
                        {
                            data.etag = netEtag;
                            data.download_path = savePath;
                            return 0;
                        }
                    }
                }

                webResponse = (HttpWebResponse)webRequest.GetResponse();
                netStream = webResponse.GetResponseStream();
                // The ETag is stripped of surrounding quotes so VerifyDownloadFile can compare it
                // with a bare MD5 hex string.
                string etag = HttpHelper.GetEtag(webResponse).Trim(new char[] { '"' });

                double totalBytes = HttpHelper.GetContentLength(webResponse);
                byte[] buffer = new byte[BufferSize];
                localFileStream = new FileStream(savePath, netFileMode);

                double currBytes = 0;

                int length = 0;
                while ((length = netStream.Read(buffer, 0, BufferSize)) > 0 && _isRunning == true)
                {
                    localFileStream.Write(buffer, 0, length);
                    localFileStream.Flush();

                    currBytes += length;
                }
                if (_isRunning == false)
                {
                    ret = 1;
                }
                // The comparison uses the length HttpHelper reports for this response, so after a
                // Range request only this response's bytes count. A complete read here overrides
                // the stopped code 1.
                if (currBytes == totalBytes)
                {
                    data.etag = etag;
                    data.download_path = savePath;
                    ret = 0;
                }
            }
            catch (WebException ex)
            {
                ret = -1;
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse webResponse_t = ex.Response as HttpWebResponse;

                    if (webResponse_t != null)
                    {
                        HttpStatusCode statusCode = webResponse_t.StatusCode;

                        // 500 and 503 leave -1, so the item is retried; any other HTTP error
                        // status returns 1, and the item is dropped without further attempts.
                        if (statusCode != HttpStatusCode.ServiceUnavailable
                            && statusCode != HttpStatusCode.InternalServerError)
                        {
                            ret = 1;
                        }
                        LogHelper.Error("Http status code : " + ((int)statusCode).ToString());
                    }
                }
                LogHelper.Error("DownloadFile error, url=" + data.url + "\r\n" + ex.ToString());
            }
            catch (Exception ex)
            {
                LogHelper.Error("DownloadFile error, url=" + data.url + "\r\n" + ex.ToString());
            }
            finally
            {
                if (null != localFileStream)
                {
                    localFileStream.Flush();
                    localFileStream.Close();
                }

                if (null != netStream)
                {
                    netStream.Close();
                }

                if (null != webResponse)
                {
                    webResponse.Close();
                }
            }
            return ret;
        }
        private int DownloadFileAndVerify(ResourceInfo data)
        {
            try
            {
                int ret = 0;
                int count = 0;
                // Example: three attempts returning -1 leave count at 4 after the last loop check,
                // so count > 3 reports failure with ret -1; a success on the second attempt breaks
                // with count 2 and returns 0.
                while (count++ < 3)
                {
                    int stateCode = DownloadFile(ref data);
                    if (stateCode == 1)
                    {
                        _downloadManager.OnMessageCallback(MessageType.DownlaodFailed, data.url);
                        return 1;
                    }
                    if (stateCode < 0)
                    {
                        ret = -1;
                        LogHelper.Debug("DownloadFile failed, try again: " + data.url);
                        continue;
                    }

                    // When HttpHelper.Domain is set, the ETag check is skipped and any complete
                    // download is accepted.
                    if (string.IsNullOrEmpty(HttpHelper.Domain) == false)
                    {
                        break;
                    }

                    if (VerifyDownloadFile(data) == false)
                    {
                        ret = -2;
                        LogHelper.Debug("VerifyDownloadFile failed.");
                        continue;
                    }
                    break;
                }
                if (count > 3)
                {
                    _downloadManager.OnMessageCallback(MessageType.DownlaodFailed, data.url);
                    return ret;
                }
                return 0;
            }
            catch (Exception ex)
            {
                LogHelper.Error("Downloader::DownloadFileAndVerify error. errMsg=" + ex);
                return -1;
            }
        }
        #endregion

        #region IDispose 成员
        public void Dispose()
        {
            Stop();
            _queueManager = null;
            _workThread = null;
        }
        #endregion
    }
}
