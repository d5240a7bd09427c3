/*
 * Contract for the stage that encrypts downloaded files.
 */
using Ebook.DataBase.Entity.DB;

namespace Ebook.Downloader.Interfaces
{
    internal interface IEncryptor
    {
        void Enqueue(ResourceInfo info);
        void Start();
        void Stop();
        void Dispose();
    }
}
