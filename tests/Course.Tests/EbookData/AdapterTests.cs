using Ebook.Adapter;
using Ebook.DataBase.DAO;
using Ebook.Cacher;
using Ebook.Infrastructure.Communicator;
using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;
using Ebook.Utils;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Course.Tests.EbookData
{
    [Collection("EbookData")]
    public class AdapterTests
    {
        private readonly EbookServer _server;

        public AdapterTests(EbookServer server)
        {
            _server = server;
        }

        private class Receiver : IPlayerDataReceiver
        {
            public List<IEbPage> Pages;
            public volatile bool Error;
            public void SetPages(int start, int end, List<IEbPage> pages) { Pages = pages; }
            public void GetResourceErr() { Error = true; }
        }

        /// <summary>
        /// Opens the book as the reader does and loads the pages at indexes 0 and 1 (pages 5 and 6).
        /// </summary>
        private static Receiver Open(string bookId)
        {
            var receiver = new Receiver();
            Adapter.Instance.CreateReceiver(receiver);
            Assert.NotNull(Adapter.Instance.GetEbChapterPages(bookId));
            Adapter.Instance.GetEbPages(bookId);
            Adapter.Instance.GetPages(0, 1);
            return receiver;
        }

        /// <summary>
        /// The first start reads the book, its pages and their media from the API; a second start
        /// (a new adapter on new connections to the encrypted files) reads them all back from the
        /// cache with the API down.
        /// </summary>
        [Fact]
        public void ASecondStartReadsTheBookBackFromItsEncryptedCache()
        {
            const string book = "tb_restart_1_1";
            var pages = Open(book).Pages;
            Assert.Equal((PageType.Left, PageType.Right), (pages[0].PageType, pages[1].PageType));
            Assert.True(Task.Run(() => Adapter.Instance.GetResourceBySyn(0, 1, pages)).Wait(20000));
            var file = pages[0].Content[0].Link[0].Files[0];
            Assert.Equal(EbookServer.Media("a5.mp3"), ((MemoryStream)EncryptHelper.GetAudioSource(file.AudioPath)).ToArray());
            Assert.NotEqual(EbookServer.Media("a5.mp3"), File.ReadAllBytes(file.AudioPath));
            Assert.True(Task.Run(() => Adapter.Instance.GetImageResource(0, 1, pages)).Wait(20000));
            Assert.Equal(EbookServer.Media("c6.png"), EncryptHelper.DecryptBytes(File.ReadAllBytes(pages[1].Cover.ImagePath)));
            var dao = new DaoServiceImpl();
            EbookServer.WaitFor(() => dao.GetBookInfo(book, null) != null && dao.GetBookPageInfo(book, 5, 6, null).Count == 2
                && pages.All(p => dao.GetResourceInfo(book, EncryptHelper.GetMd5(p.Content[0].Link[0].Files[0].Url))?.status == 1));
            foreach (var db in new[] { PathConst.BookDB, PathConst.PageDB, PathConst.ResourceDB })
                Assert.NotEqual("SQLite format 3", Encoding.ASCII.GetString(File.ReadAllBytes(db), 0, 15));

            _server.Offline = true;
            // A second start holds no pooled connection.
            SqliteConnection.ClearAllPools();
            var second = (Adapter)Activator.CreateInstance(typeof(Adapter), true);
            try
            {
                var receiver = new Receiver();
                second.CreateReceiver(receiver);
                Assert.Equal(new[] { "One", "Two" }, second.GetEbChapterPages(book).Select(c => c.Name));
                Assert.Equal(new[] { 5, 6, 7, 8 }, second.GetEbPages(book).Select(p => p.Pageno));
                second.GetPages(0, 1);
                Assert.Equal("a6", receiver.Pages[1].Content.Single().Id);
                Assert.True(Task.Run(() => second.GetResourceBySyn(0, 1, receiver.Pages)).Wait(20000));
                Assert.False(receiver.Error);
                Assert.Equal(file.AudioPath, receiver.Pages[0].Content[0].Link[0].Files[0].AudioPath);
                // A page without content leaves the pages after it their paths.
                second.GetPages(0, 1);
                receiver.Pages[0].Content = null;
                second.GetResource(0, 1, receiver.Pages);
                Assert.NotNull(receiver.Pages[1].Content[0].Link[0].Files[0].AudioPath);
                Assert.Empty(second.AdapterDataProvider.GetBookResource(book, null));
            }
            finally
            {
                second.Dispose();
                _server.Offline = false;
            }
        }

        [Fact]
        public void AnInterruptedDownloadResumes()
        {
            var page = Open("tb_resume_1_1").Pages[1];
            var file = page.Content[0].Link[0].Files[0];
            Directory.CreateDirectory(PathConst.TempPath);
            File.WriteAllBytes(PathConst.TempPath + EncryptHelper.GetMd5(file.Url), EbookServer.Media("a6.mp3").Take(50).ToArray());
            Assert.True(Task.Run(() => Adapter.Instance.GetResourceBySyn(1, page, page.Content[0])).Wait(20000));
            Assert.Contains("/media/a6.mp3 bytes=50-", _server.Ranges);
            Assert.Equal(EbookServer.Media("a6.mp3"), EncryptHelper.DecryptBytes(File.ReadAllBytes(file.AudioPath)));
        }

        [Theory]
        [InlineData("missing.mp3")]
        [InlineData("corrupt.mp3")]
        public void AFailedDownloadEndsTheWaitWithAnError(string name)
        {
            var receiver = Open("tb_fail_1_1");
            var page = receiver.Pages[0];
            page.Content[0].Link[0].Files[0].Url = _server.Base + "/media/" + name;
            var wait = Task.Run(() => Adapter.Instance.GetResourceBySyn(0, page, page.Content[0]));
            Assert.True(wait.Wait(20000));
            Assert.True(receiver.Error);
        }

        [Fact]
        public void AChangedFileIsDownloadedAgainOverTheCachedOne()
        {
            const string book = "tb_update_1_1";
            var pages = Open(book).Pages;
            Assert.True(Task.Run(() => Adapter.Instance.GetResourceBySyn(0, 1, pages)).Wait(20000));
            var path = pages[0].Content[0].Link[0].Files[0].AudioPath;
            _server.Edition = "v2";
            try
            {
                // Without waiting, the cached file comes back at once, and its ETag is checked.
                var receiver = Open(book);
                Adapter.Instance.GetResource(0, 1, receiver.Pages);
                Assert.Equal(path, receiver.Pages[0].Content[0].Link[0].Files[0].AudioPath);
                // The new file is in place once its ETag is recorded.
                var etag = EncryptHelper.GetMd5(Encoding.UTF8.GetString(EbookServer.Media("a5.mp3v2")));
                var dao = new DaoServiceImpl();
                EbookServer.WaitFor(() => dao.GetResourceInfo(book, EncryptHelper.GetMd5(pages[0].Content[0].Link[0].Files[0].Url))?.etag?.ToLower() == etag);
                Assert.Equal(EbookServer.Media("a5.mp3v2"), EncryptHelper.DecryptBytes(File.ReadAllBytes(path)));
            }
            finally
            {
                _server.Edition = "";
            }
        }
    }
}
