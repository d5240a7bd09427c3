/*
 * Reads and writes book, page and resource records in three separate SQLite files, with one
 * resource table per book inside the third file, named BookResource_ plus the book id. The
 * constructor opens all three files but creates only the book and page tables. A resource table is
 * created the first time a read of it fails with "no such table". Every read catches exceptions
 * and returns null, so callers cannot tell a failure from an absent record. Writes report success
 * as a count above zero, and deletes return the count.
 */
using Ebook.DataBase.Entity.DB;
using Ebook.Utils;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ebook.DataBase.DAO
{
    public class DaoServiceImpl : IDaoService
    {
        /// <summary>
        /// Each manager owns its own database file, and every book's resource table lives in the
        /// third one.
        /// </summary>
        private SQLiteManager _bookInfoSQLiteManager;
        private SQLiteManager _pageInfoSQLiteManager;
        private SQLiteManager _resourceInfoSQLiteManager;

        /// <summary>
        /// No resource table is created here, because its name depends on the book passed to later
        /// calls.
        /// </summary>
        public DaoServiceImpl()
        {
            _bookInfoSQLiteManager = new SQLiteManager(PathConst.BookDB);
            _bookInfoSQLiteManager.CreateTableBookInfo();
            _pageInfoSQLiteManager = new SQLiteManager(PathConst.PageDB);
            _pageInfoSQLiteManager.CreateTableBookPageInfo();
            _resourceInfoSQLiteManager = new SQLiteManager(PathConst.ResourceDB);
        }

        public ResourceInfo GetResourceInfo(string tableName, string resId)
        {
            // For tableName "b1" the query runs against BookResource_b1; doubling any double quote
            // keeps the name one quoted identifier, so a"b becomes "BookResource_a""b".
            var realTableName = $"BookResource_{tableName}";
            string cmdText = $"SELECT * FROM \"{realTableName.Replace("\"", "\"\"")}\" WHERE id=@id";
            try
            {
                return _resourceInfoSQLiteManager.Instance.Get<ResourceInfo>(cmdText, new Hashtable() { { "@id", resId } });
            }
            catch (Exception e)
            {
                // The missing table is created so later reads and writes for that book find it,
                // yet this call still returns null; any other error also yields null.
                if (e.Message.Contains("no such table"))
                {
                    _resourceInfoSQLiteManager.CreateTableResourceInfo(realTableName);
                }
                return null;
            }
        }

        public List<ResourceInfo> GetResourceInfos(string tableName)
        {
            var realTableName = $"BookResource_{tableName}";
            string cmdText = $"SELECT * FROM \"{realTableName.Replace("\"", "\"\"")}\"";
            try
            {
                // No parameters are passed because the statement has no placeholders.
                return _resourceInfoSQLiteManager.Instance.GetList<ResourceInfo>(cmdText, null);
            }
            catch (Exception e)
            {
                if (e.Message.Contains("no such table"))
                {
                    _resourceInfoSQLiteManager.CreateTableResourceInfo(realTableName);
                }
                return null;
            }
        }


        public BookInfo GetBookInfo(string bookId, string domain)
        {
            // A null or empty domain is matched with IS NULL because domain=@domain with a null
            // value never matches in SQL; an empty-string domain therefore finds only NULL-domain
            // rows.
            if (string.IsNullOrEmpty(domain))
            {
                string cmdText = $"SELECT * FROM BookInfo WHERE id=@id and domain is null";
                try
                {
                    return _bookInfoSQLiteManager.Instance.Get<BookInfo>(cmdText, new Hashtable() { { "@id", bookId } });
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                string cmdText = $"SELECT * FROM BookInfo WHERE id=@id and domain=@domain";
                try
                {
                    return _bookInfoSQLiteManager.Instance.Get<BookInfo>(cmdText, new Hashtable() { { "@id", bookId }, { "@domain", domain } });
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }



        public List<PageInfo> GetBookPageInfo(string bookId, int startPage, int endPage, string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                // Both bounds are inclusive: startPage 3 and endPage 5 select stored pages 3, 4
                // and 5.
                string cmdText = $"SELECT * FROM BookPageInfo WHERE id=@id and page>=@startPage and page <=@endPage and domain is null";
                try
                {
                    return _pageInfoSQLiteManager.Instance.GetList<PageInfo>(cmdText, new Hashtable() { { "@id", bookId }, { "@startPage", startPage }, { "@endPage", endPage } });
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                string cmdText = $"SELECT * FROM BookPageInfo WHERE id=@id and page>=@startPage and page <=@endPage and domain=@domain";
                try
                {
                    return _pageInfoSQLiteManager.Instance.GetList<PageInfo>(cmdText, new Hashtable() { { "@id", bookId }, { "@startPage", startPage }, { "@endPage", endPage }, { "@domain", domain } });
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public List<PageInfo> GetBookPageInfos(string bookId, string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                string cmdText = $"SELECT * FROM BookPageInfo WHERE id=@id and domain is null";
                try
                {
                    return _pageInfoSQLiteManager.Instance.GetList<PageInfo>(cmdText, new Hashtable() { { "@id", bookId } });
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                string cmdText = $"SELECT * FROM BookPageInfo WHERE id=@id and domain=@domain";
                try
                {
                    return _pageInfoSQLiteManager.Instance.GetList<PageInfo>(cmdText, new Hashtable() { { "@id", bookId }, { "@domain", domain } });
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public bool InsertResourceInfo(ResourceInfo info)
        {
            // The table is BookResource_ plus the record's book_id, single-quoted with inner
            // quotes doubled; true only when the returned count is above zero.
            return _resourceInfoSQLiteManager.Instance.Insert<ResourceInfo>(info, $"'BookResource_{info.book_id?.Replace("'", "''")}'") > 0;
        }

        public bool UpdateResourceInfo(ResourceInfo info)
        {
            return _resourceInfoSQLiteManager.Instance.Update<ResourceInfo>(info, $"'BookResource_{info.book_id?.Replace("'", "''")}'") > 0;
        }

        public bool ReplaceResourceInfo(ResourceInfo info)
        {
            return _resourceInfoSQLiteManager.Instance.Replace<ResourceInfo>(info, $"'BookResource_{info.book_id?.Replace("'", "''")}'") > 0;
        }

        public bool ReplaceBookInfo(BookInfo info)
        {
            // An empty table argument is passed here and in InsertPageInfo, whereas the resource
            // writes name the per-book table.
            return _bookInfoSQLiteManager.Instance.Replace<BookInfo>(info, "") > 0;
        }

        public bool InsertPageInfo(PageInfo info)
        {
            return _pageInfoSQLiteManager.Instance.InsertOrIgnore<PageInfo>(info, "") > 0;
        }

        public int DeletePageInfo(string bookId, string domain)
        {
            // Unlike the reads, an empty domain does not mean NULL here: it deletes every page of
            // the book under any domain.
            if (string.IsNullOrEmpty(domain))
            {
                string cmdText = "DELETE FROM BookPageInfo WHERE id=@id";
                // Exceptions are not caught here, unlike in the reads.
                return _pageInfoSQLiteManager.Instance.ExecuteNonQuery(cmdText, new Hashtable { { "@id", bookId } });
            }
            else
            {
                string cmdText = "DELETE FROM BookPageInfo WHERE id=@id and domain=@domain";
                return _pageInfoSQLiteManager.Instance.ExecuteNonQuery(cmdText, new Hashtable { { "@id", bookId }, { "@domain", domain } });
            }
        }

        public void Dispose()
        {
            // Only the references are dropped, so any call on this instance afterwards throws
            // NullReferenceException.
            _bookInfoSQLiteManager = null;
            _pageInfoSQLiteManager = null;
            _resourceInfoSQLiteManager = null;
        }
    }
}
