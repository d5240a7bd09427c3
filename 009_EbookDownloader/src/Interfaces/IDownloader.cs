/*
 * Contract the DownloadManager uses to drive the download stage and receive finished items.
 */
using Ebook.DataBase.Entity.DB;

namespace Ebook.Downloader.Interfaces
{
    public delegate void DownloadEventHandler(ResourceInfo info);
    internal interface IDownloader
    {
        event DownloadEventHandler DownloadCompleted;

        void Start();
        void Stop();
        void AddtoQueue(ResourceInfo info, bool isFront = true);
        void Dispose();
    }
}
