using Ebook.DataBase;
using Ebook.DataBase.DAO;
using Ebook.DataBase.Entity.DB;
using Ebook.Utils;
using System.IO;
using System.Text;
using Xunit;

namespace Course.Tests.EbookData
{
    [Collection("EbookData")]
    public class DaoTests
    {
        public DaoTests(EbookServer server) { }

        [Fact]
        public void ResourceCrudCreatesAMissingTableOnTheEncryptedFile()
        {
            var dao = new DaoServiceImpl();
            var info = new ResourceInfo { id = "r1", url = "u", status = 2, book_id = "tb_dao_1_1" };
            Assert.Null(dao.GetResourceInfo(info.book_id, "r1"));
            Assert.True(dao.InsertResourceInfo(info));
            info.status = 1;
            info.path = "p";
            Assert.True(dao.UpdateResourceInfo(info));
            info.etag = "e";
            Assert.True(dao.ReplaceResourceInfo(info));
            var read = dao.GetResourceInfo(info.book_id, "r1");
            Assert.Equal(("u", 1, "p", "e"), (read.url, read.status, read.path, read.etag));
            Assert.Single(dao.GetResourceInfos(info.book_id));
            Assert.NotEqual("SQLite format 3", Encoding.ASCII.GetString(File.ReadAllBytes(PathConst.ResourceDB), 0, 15));
        }

        [Fact]
        public void ABurstOfRecordedResourcesLeavesOneRowEach()
        {
            const string book = "tb_burst_1_1";
            var manager = new DataBaseManager();
            var dao = new DaoServiceImpl();
            try
            {
                manager.GetBookInfo(book, null);
                for (int i = 0; i < 10; i++)
                    manager.UpdateResourceInfo(new ResourceInfo { id = "r" + i, url = "u" + i, status = 1, book_id = book }, OperationType.Replace);
                EbookServer.WaitFor(() => dao.GetResourceInfos(book)?.Count == 10);
            }
            finally
            {
                manager.Dispose();
            }
        }

        [Fact]
        public void ANullDomainKeepsOneRowPerBookAndPage()
        {
            var dao = new DaoServiceImpl();
            dao.ReplaceBookInfo(new BookInfo { id = "tb_null_1_1", content = "old" });
            dao.ReplaceBookInfo(new BookInfo { id = "tb_null_1_1", content = "new" });
            Assert.Equal("new", dao.GetBookInfo("tb_null_1_1", null).content);
            dao.InsertPageInfo(new PageInfo { id = "tb_null_1_1", page = 1, content = "a" });
            dao.InsertPageInfo(new PageInfo { id = "tb_null_1_1", page = 1, content = "b" });
            Assert.Single(dao.GetBookPageInfo("tb_null_1_1", 1, 1, null));
            Assert.Equal(1, dao.DeletePageInfo("tb_null_1_1", null));
        }
    }
}
