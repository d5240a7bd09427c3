/*
 * Declares a provider contract: Start and Stop bracket its work, three events report url
 * completion, url failure and integer error codes, and query methods return book info, page info
 * for a page range, and a string map for a book's resources.
 */
using System.Collections.Generic;

namespace Ebook.Infrastructure.Communicator
{
    /// <summary>
    /// Completion carries both url and local path, the same pair DownloadedElement holds.
    /// </summary>
    public delegate void DownloadCompeletedEventHandler(string url, string path);
    public delegate void DownloadFailedEventHandler(string url);
    public delegate void DownloadErrorEventHandler(int error);

    public interface IAdapterDataProvider
    {
        void Start();

        void Stop();

        event DownloadCompeletedEventHandler DownloadCompeletedEvent;

        event DownloadFailedEventHandler DownloadFailedEvent;

        event DownloadErrorEventHandler DownloadErrorEvent;

        Dictionary<string, string> GetBookResource(string bookId, List<string> urlList);

        /// <summary>
        /// 获取书本信息
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        string GetBookInfo(string bookId);
        /// <summary>
        /// 获取书本页面信息（按页码）
        /// </summary>
        /// <param name="bookId">课本id</param>
        /// <param name="startPage">起始页码</param>
        /// <param name="endPage">截止页码</param>
        /// <returns>书本页面信息</returns>
        string GetBookPageInfo(string bookId, int startPage, int endPage);

        /// <summary>
        /// Declared directly rather than inherited from IDisposable, so a using statement over this
        /// interface type will not compile.
        /// </summary>
        void Dispose();
    }
}
