/*
 * Reads a book's JSON metadata through a cache manager, builds page and chapter objects for a
 * player from it, and writes local file paths into those pages for their URLs. One shared instance
 * creates the CacheManager, starts it and subscribes to its download events. GetEbChapterPages
 * loads the book's "recordset" JSON and stores the book id. GetEbPages reads the start and end
 * page numbers from that JSON, and GetPages shifts its zero-based indices by the start page.
 * GetImageResource and both GetResourceBySyn overloads put each URL into a pending map and spin
 * until the event handlers fill every path or set the error flag, then report to the registered
 * receiver.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Ebook.Infrastructure.Communicator;
using Ebook.Utils;
using System.Diagnostics;
using System.Linq;
using Ebook.Adapter.PlayerEntitys;
using System.IO;
using Ebook.Cacher;
using Ebook.Infrastructure.Player;
using Ebook.Adapter.ToolBarEntity;
using Ebook.Infrastructure;

namespace Ebook.Adapter
{
    /// <summary>
    /// The constructor is private, so the only instance comes from Instance. That instance owns the
    /// CacheManager, which Dispose stops and disposes.
    /// </summary>
    public class Adapter : IPlayerDataProvider, IDisposable
    {
        /// <summary>
        /// 实现单例模式
        /// </summary>
        private static Adapter _instance;

        /// <summary>
        /// Guards only the creation of _instance, not any other state.
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// Page number of the book's first page, set by GetEbPages and added to zero-based indices
        /// in GetPages, so GetEbPages must run first.
        /// </summary>
        private int _startPageno;

        /// <summary>
        /// Written by the caller and by the download events, which come on the download and
        /// encryption threads.
        /// </summary>
        private readonly IDictionary<string, string> _downloadDictionary = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Both flags are written on download threads and read in the spin loops; volatile makes
        /// each pass of a loop read the current value.
        /// </summary>
        private volatile bool _isDownloadError;
        private volatile bool _isDownloadComplete;
        /// <summary>
        /// The download thread has stopped for good (error 2): no pending URL will complete.
        /// </summary>
        private volatile bool _isDownloadThreadStopped;
        /// <summary>
        /// Pages the completed event writes paths into. BuidBookResource, BuidImageResource and the
        /// per-page GetResourceBySyn set it, and ResetDownloadStatus clears it.
        /// </summary>
        private List<IEbPage> _onwerPages;
        private readonly Stopwatch _downDateTime = new Stopwatch();
        /// <summary>
        /// The book's "recordset" token. GetEbChapterPages reloads it on every call; GetEbPages
        /// loads it only while it is null.
        /// </summary>
        private JToken _jMapjson;
        /// <summary>
        /// Set only by GetMapJson, and used as the book id by every page and resource request.
        /// </summary>
        private string _bookId;

        public IAdapterDataProvider AdapterDataProvider { get; }

        public static Adapter Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check keeps
                // two threads that both passed the outer check from each creating an instance.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new Adapter();
                        }
                    }
                }
                return _instance;
            }
        }

        private Adapter()
        {
            AdapterDataProvider = new CacheManager();
            AdapterDataProvider.Start();
            // Handlers are attached once for the life of the instance and act on whatever pending
            // map and page list the current wait has set up.
            AdapterDataProvider.DownloadCompeletedEvent += AdapterDataProvider_DownloadCompeletedEvent;
            AdapterDataProvider.DownloadErrorEvent += AdapterDataProvider_DownloadErrorEvent;
            AdapterDataProvider.DownloadFailedEvent += AdapterDataProvider_DownloadFailedEvent;
        }

        /// <summary>
        /// A pending URL (one still without a path) that cannot be downloaded ends the current wait
        /// with an error; a failed re-download of a file already there does not.
        /// </summary>
        private void AdapterDataProvider_DownloadFailedEvent(string url)
        {
            if (_downloadDictionary.TryGetValue(url, out var path) && string.IsNullOrEmpty(path))
            {
                _isDownloadError = true;
            }
        }

        /// <summary>
        /// Any error ends the current wait; once the download thread has stopped (2), every later
        /// wait ends too.
        /// </summary>
        private void AdapterDataProvider_DownloadErrorEvent(int error)
        {
            _isDownloadThreadStopped |= error == 2;
            _isDownloadError = true;
        }

        private void AdapterDataProvider_DownloadCompeletedEvent(string url, string path)
        {
            // Only an entry that is still empty is written, so a path already set from the cache
            // or by an earlier event stays. URLs the current wait never asked for are ignored, but
            // they still trigger the recheck below.
            if (_downloadDictionary.ContainsKey(url) && string.IsNullOrEmpty(_downloadDictionary[url]))
            {
                _downloadDictionary[url] = path;
                var resDictionary = new Dictionary<string, string> {{url, path}};
                // Fills just this one URL into the current page list. When _onwerPages is null,
                // the loop in SetBookResource throws and its catch logs the error.
                SetBookResource(ref _onwerPages, resDictionary);
            }
            // Rechecks after every completed event, including events for URLs that are not
            // pending.
            CheckDownloadCompeleted();
        }


        /// <summary>
        /// Completion means no value in the pending map is empty; an empty map counts as complete.
        /// Example: {a:"p", b:""} gives false, and once b's event fills b it gives true.
        /// </summary>
        private void CheckDownloadCompeleted()
        {
            var isDownloadComplete = true;
            foreach (var path in _downloadDictionary.Values)
            {
                if (string.IsNullOrEmpty(path))
                {
                    isDownloadComplete = false;
                    break;

                }
            }

            _isDownloadComplete = isDownloadComplete;
        }

        #region Interface

        /// <summary>
        /// Every result is delivered through ?. on this receiver, so with none registered the
        /// results are dropped.
        /// </summary>
        public void CreateReceiver(IPlayerDataReceiver dataReceiver)
        {
            _playerDataReceiver = dataReceiver;
        }

        private IPlayerDataReceiver _playerDataReceiver;

        /// <summary>
        /// Builds 50 pages indexed 0 to 49 that carry no book data.
        /// </summary>
        public List<IEbPage> BuilEBookEntityLostData()
        {
            List<IEbPage> ebookEntity = new List<IEbPage>();

            for (int i = 0; i < 50; i++)
            {
                var data = new EbPage(i);
                ebookEntity.Add(data);
            }
            return ebookEntity;
        }

        /// <summary>
        /// Parses a map file read from a fixed disk path rather than from the cache, and orders the
        /// chapters the same way GetEbChapterPages does. Nothing here catches an exception.
        /// </summary>
        public List<IEbChapterPage> BuildEbChapterPages()
        {
            String s = File.ReadAllText(@"E:\Projects\lorberex\src\res\map.json");
            var jresult = JsonConvert.DeserializeObject<JObject>(s);

            var jchapterPages = jresult["recordset"]["chapter_pages"];

            var jchap = jchapterPages.Value<JObject>();
            List<EbChapterPage> eblist = new List<EbChapterPage>();
            foreach (JProperty jprop in jchap.Properties())
            {
                var eb = new EbChapterPage(jprop.Value) { Id = jprop.Name };
                eblist.Add(eb);
            }

            // Orders by Sort where it is set, otherwise by Id as an integer; for example, Sort
            // null and Id "3" sorts as 3. A non-numeric Id with no Sort makes Convert.ToInt32
            // throw.
            var list = eblist.OrderBy(it => it.Sort ?? Convert.ToInt32(it.Id)).ToList<IEbChapterPage>();

            return list;
        }

        public void GetPages(int start, int end)
        {
            // A null result from the private GetPages (empty JSON or an error) is passed to the
            // receiver as null.
            _playerDataReceiver?.SetPages(start, end, GetPages(_bookId, start, end));
        }

        /// <summary>
        /// No URL goes into the pending map here, so later completed events leave these pages
        /// alone; only the paths returned by this one call are written.
        /// </summary>
        public void GetResource(int start, int end, List<IEbPage> onwerPages)
        {
            var urlList = BuidBookResource(onwerPages);
            _downDateTime.Restart();
            var resDictionary = AdapterDataProvider.GetBookResource(_bookId, urlList);
            _downDateTime.Stop();
            SetBookResource(ref onwerPages, resDictionary);
            _playerDataReceiver?.SetPages(start, end, onwerPages);
        }

        public void GetResource(int index, IEbPage onwerPage, IEbContent onwerContent)
        {
            // Works on the whole page: BuidBookResource collects URLs from every content on it.
            List<IEbPage> onwerPages = new List<IEbPage> { onwerPage };
            var urlList = BuidBookResource(onwerPages);
            _downDateTime.Restart();

            var resDictionary = AdapterDataProvider.GetBookResource(_bookId, urlList);

            _downDateTime.Stop();

            // The stopwatch restarts here, so after this method it holds only the time spent
            // filling paths.
            _downDateTime.Restart();
            SetBookResource(ref onwerPages, resDictionary);
            _downDateTime.Stop();
            _playerDataReceiver?.SetPages(index, index, onwerPages);
        }

        /// <summary>
        /// Blocks the calling thread until every collected URL has a path or an error arrives.
        /// </summary>
        public void GetResourceBySyn(int start, int end, List<IEbPage> onwerPages)
        {
            // isSyn marks each URL pending before the request, so a completed event that fires
            // during GetBookResource finds its entry.
            var urlList = BuidBookResource(onwerPages, true);
            var resDictionary = AdapterDataProvider.GetBookResource(_bookId, urlList);
            // Paths the cache already holds fill their pending entries now. An empty value leaves
            // that URL pending until its completed event arrives, and never clears a path that
            // event has already filled.
            foreach (var key in resDictionary.Keys)
            {
                if (!string.IsNullOrEmpty(resDictionary[key]))
                {
                    _downloadDictionary[key] = resDictionary[key];
                }
            }

            SetBookResource(ref onwerPages, resDictionary);
            // Needed before the loop: when the cache already holds every path, no event arrives,
            // and without this check the loop would never see completion.
            CheckDownloadCompeleted();
            // Spins without sleeping. Completion is tested before the error flag, so when both are
            // set the pages are delivered.
            while (true)
            {
                if (!_isDownloadComplete)
                {
                    if (_isDownloadError)
                    {
                        // Resets before notifying, so the next call starts with an empty pending
                        // map and no leftover error.
                        ResetDownloadStatus();
                        _playerDataReceiver?.GetResourceErr();
                        return;
                    }

                    continue;
                }
                ResetDownloadStatus();
                _playerDataReceiver?.SetPages(start, end, onwerPages);
                return;
            }
        }

        public void GetResourceBySyn(int index, IEbPage onwerPage, IEbContent onwerContent)
        {
            List<IEbPage> onwerPages = new List<IEbPage> { onwerPage };
            // Set directly because the IEbContent overload of BuidBookResource does not set
            // _onwerPages, and the completed event needs it.
            _onwerPages = onwerPages;
            // Only this content's URLs are waited for, though SetBookResource fills the whole page
            // from the returned map.
            var urlList = BuidBookResource(onwerContent);
            var resDictionary = AdapterDataProvider.GetBookResource(_bookId, urlList);
            foreach (var key in resDictionary.Keys)
            {
                if (!string.IsNullOrEmpty(resDictionary[key]))
                {
                    _downloadDictionary[key] = resDictionary[key];
                }
            }
            SetBookResource(ref onwerPages, resDictionary);
            CheckDownloadCompeleted();
            while (true)
            {
                if (!_isDownloadComplete)
                {
                    if (_isDownloadError)
                    {
                        ResetDownloadStatus();
                        _playerDataReceiver?.GetResourceErr();
                        return;
                    }

                    continue;
                }
                ResetDownloadStatus();
                _playerDataReceiver?.SetPages(index, index, onwerPages);
                return;
            }
        }

        /// <summary>
        /// Clears the pending URLs, the page list and both flags (the error stays once the download
        /// thread has stopped). Without this, a leftover error would abort the next wait, or a stale
        /// entry would keep it from completing.
        /// </summary>
        private void ResetDownloadStatus()
        {
            _downloadDictionary.Clear();
            _isDownloadComplete = false;
            _onwerPages = null;
            _isDownloadError = _isDownloadThreadStopped;
        }

        /// <summary>
        /// Waits on cover URLs only; content files on these pages are filled only when the returned
        /// map also holds their URLs.
        /// </summary>
        public void GetImageResource(int start, int end, List<IEbPage> onwerPages)
        {
            var urlList = BuidImageResource(onwerPages);
            var resDictionary = AdapterDataProvider.GetBookResource(_bookId, urlList);
            foreach (var key in resDictionary.Keys)
            {
                if (!string.IsNullOrEmpty(resDictionary[key]))
                {
                    _downloadDictionary[key] = resDictionary[key];
                }
            }

            SetBookResource(ref onwerPages, resDictionary);
            CheckDownloadCompeleted();
            while (true)
            {
                if (!_isDownloadComplete)
                {
                    if (_isDownloadError)
                    {
                        ResetDownloadStatus();
                        _playerDataReceiver?.GetResourceErr();
                        return;
                    }

                    continue;
                }
                ResetDownloadStatus();
                _playerDataReceiver?.SetPages(start, end, onwerPages);
                return;
            }
        }

        /// <summary>
        /// Asks the cache for every file URL on the pages and discards the returned map, so no path
        /// is written. It still sets _onwerPages through BuidBookResource.
        /// </summary>
        public void CreateCacheResource(int start, int end, List<IEbPage> onwerPages)
        {
            var urlList = BuidBookResource(onwerPages);
            _downDateTime.Restart();
            AdapterDataProvider.GetBookResource(_bookId, urlList);
            _downDateTime.Stop();
        }

        /// <summary>
        /// An empty id returns null without touching _bookId. The caller then indexes null, which
        /// throws inside its try.
        /// </summary>
        private JToken GetMapJson(string bookId)
        {
            if (string.IsNullOrEmpty(bookId))
            {
                return null;
            }
            _bookId = bookId;
            var jsonString = AdapterDataProvider.GetBookInfo(bookId);
            var jo = JsonConvert.DeserializeObject<JObject>(jsonString);
            var jMapString = jo["recordset"];
            return jMapString;

        }

        /// <summary>
        /// Walks page, content, link and file, and skips pages without Content and files without a
        /// Url. A URL seen twice appears twice in the list but only once in the pending map. Null
        /// or empty input returns null and leaves _onwerPages as it was.
        /// </summary>
        private List<string> BuidBookResource(List<IEbPage> pages, bool isSyn = false)
        {
            if (pages == null || pages.Count == 0)
            {
                return null;
            }
            _onwerPages = pages;
            List<string> urlList = new List<string>();
            foreach (var page in pages)
            {
                if (page.Content == null)
                {
                    continue;
                }

                foreach (IEbContent t in page.Content)
                {
                    foreach (IEbLink u in t.Link)
                    {
                        foreach (IEbFile v in u.Files)
                        {
                            if (string.IsNullOrEmpty(v.Url)) continue;
                            urlList.Add(v.Url);
                            if (isSyn && !_downloadDictionary.ContainsKey(v.Url))
                            {
                                _downloadDictionary.Add(v.Url, "");
                            }
                        }
                    }
                }
            }
            return urlList;
        }

        /// <summary>
        /// Does not set _onwerPages, and always marks its URLs pending.
        /// </summary>
        private List<string> BuidBookResource(IEbContent ebContent)
        {
            if (ebContent == null)
            {
                return null;
            }

            List<string> urlList = new List<string>();

            foreach (IEbLink u in ebContent.Link)
            {
                foreach (IEbFile v in u.Files)
                {
                    if (string.IsNullOrEmpty(v.Url)) continue;
                    urlList.Add(v.Url);
                    if (!_downloadDictionary.ContainsKey(v.Url))
                    {
                        _downloadDictionary.Add(v.Url, "");
                    }
                }
            }
            return urlList;
        }

        /// <summary>
        /// 图片校验
        /// </summary>
        /// <param name="pages"></param>
        /// <returns></returns>
        private List<string> BuidImageResource(List<IEbPage> pages)
        {
            if (pages == null || pages.Count == 0)
            {
                return null;
            }
            _onwerPages = pages;
            List<string> urlList = new List<string>();

            foreach (var page in pages)
            {
                // Reads Cover without a null check, so a page whose Cover is null throws here, and
                // nothing in this call path catches it.
                if (string.IsNullOrEmpty(page.Cover.Url)) continue;
                urlList.Add(page.Cover.Url);
                if (!_downloadDictionary.ContainsKey(page.Cover.Url))
                {
                    _downloadDictionary.Add(page.Cover.Url, "");
                }
            }
            return urlList;
        }

        /// <summary>
        /// Writes each cover's image path and each file's local path from the url-to-path map. URLs
        /// missing from the map stay null. A page without Content gets only its cover; any
        /// exception is logged and leaves the remaining files unfilled.
        /// </summary>
        private void SetBookResource(ref List<IEbPage> pages, Dictionary<string, string> resDictionary)
        {
            try
            {
                // The list itself is never replaced; the page objects are changed in place.
                foreach (var page in pages)
                {
                    // A cover that already has an ImagePath keeps it, so the first path written
                    // stays.
                    if (page.Cover?.Url != null && page.Cover.ImagePath == null && resDictionary.ContainsKey(page.Cover.Url))
                    {
                        page.Cover.ImagePath = resDictionary[page.Cover.Url];
                    }
                    if (page.Content == null)
                    {
                        continue;
                    }
                    foreach (IEbContent t in page.Content)
                    {
                        foreach (IEbLink u in t.Link)
                        {
                            foreach (IEbFile v in u.Files)
                            {
                                // A file whose AudioPath is already set is skipped, for the same
                                // first-path-stays reason.
                                if (string.IsNullOrEmpty(v.Url) || v.AudioPath != null) continue;
                                if (resDictionary.ContainsKey(v.Url))
                                {
                                    v.AudioPath = resDictionary[v.Url];
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("SetBookResource()->失败" + ex);
            }
        }

        #endregion


        #region Private

        /// <summary>
        /// Fetches by _bookId; the bookId argument appears only in the log. Example: _startPageno
        /// 10 with start 2 and end 4 requests 12 to 14, and gives pages with index 2, 3 and 4 and
        /// Pageno 12, 13 and 14.
        /// </summary>
        private List<IEbPage> GetPages(string bookId, int start, int end)
        {
            try
            {
                var startIndex = start + _startPageno;
                var endIndex = end + _startPageno;
                var jsonString = AdapterDataProvider.GetBookPageInfo(_bookId, startIndex, endIndex);
                if (string.IsNullOrEmpty(jsonString)) return null;

                var jo = JsonConvert.DeserializeObject<JObject>(jsonString);
                var jbookInfo = jo["recordset"];
                var pages = new List<IEbPage>();
                int pageIndex = start;
                int i = startIndex;
                // Makes one page per pageInfos entry, in order, however many are returned; the
                // count is not checked against end - start + 1.
                var jPagesInfo = jbookInfo["pageInfos"].ToObject<JArray>();
                foreach (var jPageInfo in jPagesInfo)
                {
                    var page = new EbPage(jPageInfo, pageIndex) { Pageno = i };
                    pages.Add(page);
                    pageIndex++;
                    i++;
                }

                return pages;
            }
            catch (Exception ex)
            {
                LogHelper.Error($"GetPages({bookId},{start},{end})->失败" + ex);
                return null;
            }
        }

        #endregion

        public List<IEbChapterPage> GetEbChapterPages(string bookId)
        {
            try
            {
                LogHelper.Debug($"Get chapter pages: {bookId}");

                // Always reloads the map and records bookId as the current book.
                _jMapjson = GetMapJson(bookId);

                var jchapterPages = _jMapjson["chapter_pages"];

                var jchap = jchapterPages.Value<JObject>();
                List<EbChapterPage> eblist = new List<EbChapterPage>();
                foreach (JProperty jprop in jchap.Properties())
                {
                    var eb = new EbChapterPage(jprop.Value) { Id = jprop.Name };
                    eblist.Add(eb);
                }

                var list = eblist.OrderBy(it => it.Sort ?? Convert.ToInt32(it.Id)).ToList<IEbChapterPage>();

                return list;
            }
            catch (Exception ex)
            {
                LogHelper.Error($"GetEbChapterPages->失败" + ex);
                return null;
            }
        }

        public List<IEbPage> GetEbPages(string bookId)
        {
            try
            {
                // When a map is already loaded, bookId is not used, and the pages come from the
                // book loaded earlier.
                if (_jMapjson is null)
                {
                    _jMapjson = GetMapJson(bookId);
                }
                var strStartPage = _jMapjson["book_info"]["start_page"]?.ToString();

                if (string.IsNullOrEmpty(strStartPage)) return null;
                // Must be set before GetPages is called. A non-numeric value throws, and the catch
                // returns null.
                _startPageno = int.Parse(strStartPage);

                var strEndPage = _jMapjson["book_info"]["end_page"]?.ToString();
                if (string.IsNullOrEmpty(strEndPage)) return null;


                LogHelper.Debug("StartPage=" + strStartPage + " + EndPage=" + strEndPage);

                List<IEbPage> pages = new List<IEbPage>();

                int pageno = _startPageno;
                int index = 0;
                // Example: start 3 and end 5 give three pages with index 0, 1 and 2 and Pageno 3,
                // 4 and 5. An end before the start gives an empty list.
                for (int i = pageno; i < int.Parse(strEndPage) + 1; i++)
                {
                    var page = new EbPage(index) { Pageno = pageno };
                    pages.Add(page);
                    index++;
                    pageno++;
                }

                return pages;
            }
            catch (Exception ex)
            {
                LogHelper.Error("GetEbPages->失败" + ex);
                return null;
            }
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// SuppressFinalize runs only on explicit disposal; both paths stop and then dispose the
        /// provider. _disposed makes every call after the first a no-op.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            { return; }

            if (disposing)
            {
                GC.SuppressFinalize(this);
            }

            AdapterDataProvider?.Stop();
            AdapterDataProvider?.Dispose();

            _disposed = true;
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~Adapter()
        {
            Dispose(false);
        }

        private bool _disposed;

        #endregion

    }

}
