/*
 * Serves book info, page info and resource files from database rows, fetching through HTTP API
 * calls when a row is missing or stale. Rows are keyed by book id and domain, and API results are
 * written back on thread-pool threads after the caller already has the content. A resource url is
 * returned only when its row says it was downloaded and the file exists. Missing urls are queued
 * with the download manager, and found ones get a background etag check that can queue them again.
 * The constructor hooks the download manager's database writes and messages, the messages are
 * turned into the three public events, and after Dispose both managers are null, so no other
 * member may be called.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Ebook.DataBase;
using System.Threading;
using Newtonsoft.Json;
using Ebook.Utils;
using Ebook.DataBase.Entity.DB;
using Ebook.Downloader;
using Ebook.Infrastructure;
using Newtonsoft.Json.Linq;
using Ebook.Infrastructure.Communicator;

namespace Ebook.Cacher
{
    /// <summary>
    /// 缓存管理模块：向下调用数据库模块，获得可用缓存
    ///               向上提供缓存接口
    /// </summary>
    public class CacheManager : IAdapterDataProvider, IDisposable
    {
        #region events
        /// <summary>
        /// Raised from DownloaderCallback: completed carries url and local path, failed carries the
        /// url, and error carries the numeric value of MessageType.DownloadThreadStopped.
        /// </summary>
        public event DownloadCompeletedEventHandler DownloadCompeletedEvent;
        public event DownloadFailedEventHandler DownloadFailedEvent;
        public event DownloadErrorEventHandler DownloadErrorEvent;
        #endregion

        #region member variable
        private DownloadManager _downloadManager;
        private DataBaseManager _dataBaseManager;
        #endregion

        #region construction and deconstruction
        /// <summary>
        /// Both handlers are attached here, before Start can run, so no download result or database
        /// write from the manager arrives unhandled.
        /// </summary>
        public CacheManager()
        {
            _dataBaseManager = new DataBaseManager();

            _downloadManager = new DownloadManager();
            _downloadManager.UpdateDataBase += UpdateDBResource;
            _downloadManager.MessageCallback += DownloaderCallback;
        }
        #endregion

        #region IAdapterDataProvider interface
        public void Start()
        {
            _downloadManager.Start();
        }

        public void Stop()
        {
            _downloadManager.Stop();
        }

        public string GetBookInfo(string bookId)
        {
            // An empty domain is stored as NULL, the way the DAO looks it up.
            var domain = string.IsNullOrEmpty(HttpHelper.Domain) ? null : HttpHelper.Domain;

            LogHelper.Debug(string.Format("GetBookInfo requeset: bookid={0}, domain={1}", bookId, domain));

            // Null when no row exists for this book and domain.
            var info = _dataBaseManager.GetBookInfo(bookId, domain);
            // Even on a cache hit the update check makes an API call; the stored content is
            // returned only if that check reports no newer version. When it reports one, it has
            // already stored it, and this method fetches the content again and queues another
            // write.
            if (info != null && !CheckForUpdateOfBookInfo(info))
            {
                return info.content;
            }

            var content = HttpHelper.GetAPIBookInfo(bookId);
            // An empty string means the API call gave nothing; it is returned as is and nothing is
            // stored.
            if (content != string.Empty)
            {
                var entity = new BookInfo();
                entity.content = content;
                entity.id = bookId;
                // MinValue stays if no creation time can be parsed, so any later parsed time
                // compares as newer in CheckForUpdateOfBookInfo and forces a refresh.
                entity.create_time = DateTime.MinValue;
                entity.domain = domain;
                
                // The write runs off the request thread and any exception is swallowed, so a
                // failed write just leaves the cache as it was.
                ThreadPool.QueueUserWorkItem((item) =>
                    {
                        try
                        {
                            var tmp = item as BookInfo;
                            DateTime dt;
                            if (BookInfo.GetCreateTime(tmp.content, out dt))
                            {
                                tmp.create_time = dt;
                            }

                            _dataBaseManager.UpdateBookInfo(tmp);
                        }
                        catch (Exception)
                        {
                        }
                    }, entity);
            }

            return content;
        }

        public string GetBookPageInfo(string bookId, int startPage, int endPage)
        {
            // An empty domain is stored as NULL, the way the DAO looks it up.
            var domain = string.IsNullOrEmpty(HttpHelper.Domain) ? null : HttpHelper.Domain;

            LogHelper.Debug(string.Format("GetBookPageInfo requeset: bookid={0}, start={1}, end={2}, domain={3}",
                bookId, startPage, endPage, domain));

            var content = string.Empty;
            // Negative page numbers are rejected with an empty result and no API call.
            if (startPage < 0 || endPage < 0)
            {
                LogHelper.Error(string.Format("GetBookPageInfo: invalide param startPage={0}, endPage={1}",
                    startPage, endPage));
                return content;
            }

            // XOR swap puts the range in order, e.g. start=5, end=2 gives start=7, end=5, then
            // start=2.
            if (startPage > endPage)
            {
                startPage ^= endPage;
                endPage ^= startPage;
                startPage ^= endPage;
            }

            var infos = _dataBaseManager.GetBookPageInfo(bookId, startPage, endPage, domain);
            // A hit needs exactly one row per page in the range, e.g. pages 2..5 need 4 rows; with
            // any gap the whole range is fetched from the API.
            if (infos != null && infos.Count == endPage - startPage + 1)
            {
                LogHelper.Debug("GetBookPageInfo cached count = " + infos.Count);

                try
                {
                    // Rebuilds the {"recordset":{"pageInfos":[...]}} shape that UpdateBookPageInfo
                    // reads from API responses, so cached and fetched answers look alike; page
                    // order follows the database manager's list.
                    var jobj = new JObject();
                    var arr = new JArray();
                    foreach (var item in infos)
                    {
                        var book = JObject.Parse(item.content);
                        arr.Add(book);
                    }
                    var pageInfos = new JObject();
                    pageInfos.Add("pageInfos", arr);
                    jobj.Add("recordset", pageInfos);

                    content = jobj.ToString();
                    return content;
                }
                catch (Exception e)
                {
                    // A stored page that fails to parse is logged and the request falls through to
                    // the API.
                    LogHelper.Error(e.ToString());
                }
            }

            content = HttpHelper.GetAPIBookPageInfo(bookId, startPage, endPage);
            if (content != string.Empty)
            {
                var entity = new PageInfo();
                entity.content = content;
                entity.id = bookId;
                entity.domain = domain;

                // The whole response is handed over; UpdateBookPageInfo splits it into one row per
                // page.
                ThreadPool.QueueUserWorkItem(UpdateBookPageInfo, entity);
            }

            return content;
        }

        public Dictionary<string, string> GetBookResource(string bookId, List<string> urlList)
        {
            // A null list is treated as empty, giving an empty dictionary.
            urlList = urlList ?? new List<string>();
            LogHelper.Debug(string.Format("GetBookResource requeset: bookid={0} urlNum={1}", bookId, urlList.Count));

            var retDict = new Dictionary<string, string>();
            foreach (var url in urlList)
            {
                ResourceInfo info;
                // Uncached urls are queued and left out of the result; the caller hears about them
                // through DownloadCompeletedEvent or DownloadFailedEvent.
                if (!IsResourceCached(bookId, url, out info))
                {
                    _downloadManager.AddtoQueue(bookId, url, false, true);
                    continue;
                }

                // A url repeated in the list is added once, since the dictionary key is the url.
                if (info.url != string.Empty && !retDict.ContainsKey(info.url))
                {
                    retDict.Add(info.url, info.path);
                }
            }

            return retDict;
        }
        #endregion

        #region private method
        /// <summary>
        /// 处理下载回调的消息
        /// </summary>
        private void DownloaderCallback(MessageType type, object obj)
        {
            // The meaning of obj depends on the message: a DownloadedElement on success, the url
            // string on failure, unused when the thread stopped; other message types are ignored.
            switch (type)
            {
                case MessageType.DownloadSuccess:
                    {
                        var element = (DownloadedElement)obj;
                        if (null != this.DownloadCompeletedEvent)
                        {
                            this.DownloadCompeletedEvent(element.url, element.path);
                        }
                        break;
                    }
                case MessageType.DownlaodFailed:
                    {
                        string url = (string)obj;
                        if (null != this.DownloadFailedEvent)
                        {
                            this.DownloadFailedEvent(url);
                        }
                        LogHelper.Debug("Download failed: " + url);
                        break;
                    }
                case MessageType.DownloadThreadStopped:
                    {
                        if (null != this.DownloadErrorEvent)
                        {
                            this.DownloadErrorEvent((int)MessageType.DownloadThreadStopped);
                        }
                        LogHelper.Debug("Download thread stopped");
                        break;
                    }
                default:
                    break;
            }
        }

        private bool IsResourceCached(string bookId, string url, out ResourceInfo outInfo)
        {
            outInfo = null;
            // Rows are found by book id and the MD5 of the url, not the url itself.
            var info = _dataBaseManager.GetResourceInfo(bookId, EncryptHelper.GetMd5(url));
            // Only a row in the Downloaded state counts as cached.
            if (info == null || info.status != (int)DownloadStatus.Downloaded)
            {
                return false;
            }

            info.book_id = bookId;
            // A staged update applied at start is recorded without its url.
            info.url = url;
            // The row claims a file that is gone, so it is reset to None and replaced, and false
            // makes the caller queue a new download.
            if (!File.Exists(info.path))
            {
                info.status = (int)DownloadStatus.None;
                UpdateDBResource(info);
                return false;
            }

            // The file is returned at once while its etag is checked in the background.
            ThreadPool.QueueUserWorkItem(CheckForUpdateOfResource, info);
            outInfo = info;
            return true;
        }

        /// <summary>
        /// 检查图书信息是否有更新，如果有就更新图书信息并删除图书的分页信息，返回true；
        /// 如果没有更新，则返回false
        /// </summary>
        private bool CheckForUpdateOfBookInfo(BookInfo info)
        {
            try
            {
                // A null row or empty stored content counts as no update.
                if (info != null && info.content != string.Empty)
                {
                    var content = HttpHelper.GetAPIBookInfo(info.id);
                    if (content == string.Empty)
                    {
                        return false;
                    }

                    DateTime createTime;
                    // Only a strictly later creation time from the API counts as an update; equal
                    // times keep the stored row.
                    if (BookInfo.GetCreateTime(content, out createTime) && info.create_time < createTime)
                    {
                        var entity = new BookInfo();
                        entity.content = content;
                        entity.id = info.id;
                        entity.create_time = createTime;
                        entity.domain = info.domain;

                        _dataBaseManager.UpdateBookInfo(entity);
                        // Page rows belong to the old version of the book, so all pages for this
                        // book and domain are removed and refilled on later requests.
                        var count = _dataBaseManager.DeletePageInfo(info.id, info.domain);
                        LogHelper.Debug("Delete out of time page, count = " + count);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(string.Format("CheckForUpdateOfBookInfo error: bookId={0}, domain={1}\r\n",
                    info.id, info.domain) + e.ToString());
            }

            return false;
        }

        private void UpdateBookPageInfo(object data)
        {
            var item = data as PageInfo;
            try
            {
                // Expects recordset.pageInfos as an array whose elements each carry page_no; a
                // missing recordset stores nothing.
                var jroot = JsonConvert.DeserializeObject<JObject>(item.content);
                if (jroot != null)
                {
                    var jrecordset = jroot["recordset"];
                    if (jrecordset != null)
                    {
                        var pageInfos = JArray.Parse(jrecordset["pageInfos"].ToString());
                        for (int pageIdx = 0; pageIdx < pageInfos.Count; pageIdx++)
                        {
                            // Each page has its own try, so one bad element is logged and the rest
                            // are still stored.
                            try
                            {
                                var page = Convert.ToInt32(pageInfos[pageIdx]["page_no"].ToString());
                                var pageInfo = new PageInfo();
                                pageInfo.id = item.id;
                                pageInfo.page = page;
                                // Each element is stored as its own JSON text, which
                                // GetBookPageInfo later parses back into an array.
                                pageInfo.content = pageInfos[pageIdx].ToString();
                                pageInfo.domain = item.domain;

                                _dataBaseManager.InsertBookPageInfo(pageInfo);
                            }
                            catch (Exception e)
                            {
                                LogHelper.Error(e.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e.ToString());
            }
        }

        private void CheckForUpdateOfResource(object obj)
        {
            var item = obj as ResourceInfo;
            long length;
            string etag;
            // If the length and etag can't be obtained, nothing is queued and the cached file
            // stays in use.
            if (HttpHelper.GetLengthAndEtagByUrl(item.url, out length, out etag))
            {
                // Any difference between the stored and the current etag string counts as changed.
                if (item.etag != etag)
                {
                    // etag changed, redownload the resource
                    _downloadManager.AddtoQueue(item.book_id, item.url, true, true);
                }
            }
        }

        /// <summary>
        /// Also used as the download manager's UpdateDataBase handler, so downloaded resources are
        /// written through the same path; the default operation is Replace, the one the database
        /// manager stores.
        /// </summary>
        private bool UpdateDBResource(ResourceInfo info, OperationType type = OperationType.Replace)
        {
            // Returns whatever the database manager reports for the write.
            return _dataBaseManager.UpdateResourceInfo(info, type);
        }
        #endregion

        #region IDisposable interface
        public void Dispose()
        {
            // Handlers are detached before disposing so no later callback reaches this instance;
            // the null checks make a second Dispose do nothing.
            if (null != _downloadManager)
            {
                _downloadManager.UpdateDataBase -= UpdateDBResource;
                _downloadManager.MessageCallback -= DownloaderCallback;
                _downloadManager.Dispose();
                _downloadManager = null;   
            }

            if (null != _dataBaseManager)
            {
                _dataBaseManager.Dispose();
                _dataBaseManager = null;
            }
        }
        #endregion
    }
}
