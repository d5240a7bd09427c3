using Ebook.Adapter;
using Ebook.DataBase.DAO;
using Ebook.Cacher;
using Ebook.Infrastructure.Communicator;
using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;
using Ebook.Utils;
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

        [Fact]
        public void ChaptersAndPagesComeFromTheApiThenFromTheCache()
        {
            const string book = "tb_map_1_1";
            for (int pass = 0; pass < 2; pass++)
            {
                var chapters = Adapter.Instance.GetEbChapterPages(book);
                Assert.Equal(new[] { "One", "Two" }, chapters.Select(c => c.Name));
                var skeleton = Adapter.Instance.GetEbPages(book);
                Assert.Equal(new[] { 5, 6, 7, 8 }, skeleton.Select(p => p.Pageno));
                var receiver = Open(book);
                Assert.Equal(new[] { 5, 6 }, receiver.Pages.Select(p => p.Pageno));
                Assert.Equal((PageType.Left, PageType.Right), (receiver.Pages[0].PageType, receiver.Pages[1].PageType));
                Assert.Equal("a6", receiver.Pages[1].Content.Single().Id);
                if (pass == 0)
                {
                    // The book and its pages are written to the cache off the caller's thread.
                    var dao = new DaoServiceImpl();
                    EbookServer.WaitFor(() => dao.GetBookInfo(book, null) != null && dao.GetBookPageInfo(book, 5, 6, null).Count == 2);
                    _server.Offline = true;
                }
            }
            _server.Offline = false;
        }

        [Fact]
        public void MediaIsDownloadedEncryptedAndServedFromTheCacheAfterARestart()
        {
            const string book = "tb_media_1_1";
            var receiver = Open(book);
            var pages = receiver.Pages;
            Assert.True(Task.Run(() => Adapter.Instance.GetResourceBySyn(0, 1, pages)).Wait(20000));
            var file = pages[0].Content[0].Link[0].Files[0];
            Assert.NotEqual(EbookServer.Media("a5.mp3"), File.ReadAllBytes(file.AudioPath));
            Assert.Equal(EbookServer.Media("a5.mp3"), ((MemoryStream)EncryptHelper.GetAudioSource(file.AudioPath)).ToArray());

            Assert.True(Task.Run(() => Adapter.Instance.GetImageResource(0, 1, pages)).Wait(20000));
            Assert.Equal(EbookServer.Media("c6.png"), EncryptHelper.DecryptBytes(File.ReadAllBytes(pages[1].Cover.ImagePath)));

            var dao = new DaoServiceImpl();
            EbookServer.WaitFor(() => dao.GetResourceInfo(book, EncryptHelper.GetMd5(file.Url))?.status == 1);
            var gets = _server.Gets["/media/a5.mp3"];
            var restarted = new CacheManager();
            restarted.GetBookInfo(book);
            Assert.Equal(file.AudioPath, restarted.GetBookResource(book, new List<string> { file.Url })[file.Url]);
            Assert.Equal(gets, _server.Gets["/media/a5.mp3"]);
            Assert.Empty(restarted.GetBookResource(book, null));
            restarted.Dispose();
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
