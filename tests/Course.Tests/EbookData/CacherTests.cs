using Ebook.Cacher;
using Ebook.Client.Util;
using Ebook.DataBase.DAO;
using Ebook.DataBase.Entity.DB;
using Ebook.Utils;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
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
        public void ALaunchWithAnEmptyDomainFindsItsCacheOffline()
        {
            const string book = "tb_empty_1_1";
            var domain = HttpHelper.Domain;
            Assert.True(StartupArgs.Load(new[] { "Ebook.Client.exe", "{%guid%:%g%,%current_pageno%:5,%resource_id%:%" + book + "%,%domain%:%%}" }));
            Assert.Equal("", HttpHelper.Domain);
            var cacher = new CacheManager();
            var dao = new DaoServiceImpl();
            try
            {
                var content = cacher.GetBookInfo(book);
                var page = cacher.GetBookPageInfo(book, 5, 5);
                EbookServer.WaitFor(() => dao.GetBookInfo(book, "") != null && dao.GetBookPageInfo(book, 5, 5, "").Count == 1);
                _server.Offline = true;
                Assert.Equal(content, cacher.GetBookInfo(book));
                Assert.True(JToken.DeepEquals(JObject.Parse(page), JObject.Parse(cacher.GetBookPageInfo(book, 5, 5))));
            }
            finally
            {
                _server.Offline = false;
                HttpHelper.Domain = domain;
                cacher.Dispose();
            }
        }

        [Fact]
        public void AStagedUpdateIsAppliedAtStart()
        {
            const string book = "tb_staged_1_1";
            string url = _server.Base + "/media/missing-staged.mp3", other = _server.Base + "/media/missing-other.mp3";
            var resId = EncryptHelper.GetMd5(url);
            var dao = new DaoServiceImpl();
            dao.GetResourceInfos(book);
            Directory.CreateDirectory(PathConst.UpdatePath);
            var bookPath = PathConst.DataPath + EncryptHelper.GetMd5(book);
            Directory.CreateDirectory(bookPath);
            // A resource of the book cached before, which must stay cached beside the update.
            var cached = new ResourceInfo { id = EncryptHelper.GetMd5(other), url = other, status = 1, path = Path.Combine(bookPath, "other"), book_id = book };
            File.WriteAllBytes(cached.path, new byte[] { 4 });
            dao.ReplaceResourceInfo(cached);
            var staged = Path.Combine(PathConst.UpdatePath, book + "_" + resId);
            File.WriteAllBytes(staged, new byte[] { 1, 2, 3 });

            var cacher = new CacheManager();
            cacher.Start();
            try
            {
                Assert.False(File.Exists(staged));
                EbookServer.WaitFor(() => dao.GetResourceInfo(book, resId)?.status == 1);
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(dao.GetResourceInfo(book, resId).path));
                cacher.GetBookInfo(book);
                Assert.Equal(new[] { url, other }, cacher.GetBookResource(book, new List<string> { url, other }).Keys);
            }
            finally
            {
                cacher.Stop();
                cacher.Dispose();
            }
        }
    }
}
