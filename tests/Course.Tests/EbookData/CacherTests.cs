using Ebook.Cacher;
using Ebook.DataBase.DAO;
using Ebook.Utils;
using System.IO;
using Xunit;

namespace Course.Tests.EbookData
{
    [Collection("EbookData")]
    public class CacherTests
    {
        private readonly EbookServer _server;

        public CacherTests(EbookServer server)
        {
            _server = server;
        }

        [Fact]
        public void ANewerCreateTimeRefreshesTheBookAndDropsItsPages()
        {
            const string book = "tb_refresh_1_1";
            var cacher = new CacheManager();
            var dao = new DaoServiceImpl();
            Assert.Contains("2024-01-01", cacher.GetBookInfo(book));
            cacher.GetBookPageInfo(book, 5, 5);
            EbookServer.WaitFor(() => dao.GetBookInfo(book, null) != null && dao.GetBookPageInfo(book, 5, 5, null).Count == 1);
            _server.CreateTime = "2025-02-02 10:00:00";
            try
            {
                Assert.Contains("2025-02-02", cacher.GetBookInfo(book));
                Assert.Empty(dao.GetBookPageInfo(book, 5, 5, null));
            }
            finally
            {
                _server.CreateTime = "2024-01-01 10:00:00";
                cacher.Dispose();
            }
        }

        [Fact]
        public void AStagedUpdateIsAppliedAtStart()
        {
            const string book = "tb_staged_1_1";
            const string resId = "0123456789abcdef0123456789abcdef";
            var dao = new DaoServiceImpl();
            dao.GetResourceInfos(book);
            Directory.CreateDirectory(PathConst.UpdatePath);
            Directory.CreateDirectory(PathConst.DataPath + EncryptHelper.GetMd5(book));
            var staged = Path.Combine(PathConst.UpdatePath, book + "_" + resId);
            File.WriteAllBytes(staged, new byte[] { 1, 2, 3 });

            var cacher = new CacheManager();
            cacher.Start();
            try
            {
                Assert.False(File.Exists(staged));
                EbookServer.WaitFor(() => dao.GetResourceInfo(book, resId)?.status == 1);
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(dao.GetResourceInfo(book, resId).path));
            }
            finally
            {
                cacher.Stop();
                cacher.Dispose();
            }
        }
    }
}
