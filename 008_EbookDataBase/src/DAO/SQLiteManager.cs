/*
 * Opens an SQLite database file through SQLiteEngine, creating its directory and the file when
 * missing, and creates the book, page or per-book resource tables on request. The create methods
 * use IF NOT EXISTS, so repeating them on every start leaves existing data alone.
 */
using Ebook.Utils;
using System;
using System.IO;

namespace Ebook.DataBase.DAO
{
    public class SQLiteManager
    {
        private SQLiteEngine _instance;

        public SQLiteEngine Instance { get => _instance; }

        public SQLiteManager(string dbPath)
        {
            _instance = new SQLiteEngine($"Data Source={dbPath};Password=DB_PASSWORD_PLACEHOLDER");

            // Only a missing file is created; an existing file is opened as it is.
            if (!File.Exists(dbPath))
            {
                #region 创建目录
                var dir = Path.GetDirectoryName(dbPath);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                #endregion

                #region 创建db
                SQLiteEngine.CreateDB(dbPath, "");
                #endregion
            }
        }

        public void CreateTableBookPageInfo()
        {
            // The primary key includes the nullable domain column, so on its own it does not stop
            // duplicate NULL-domain rows.
            string sql = @"CREATE TABLE IF NOT EXISTS BookPageInfo(
            id CHAR(36) NOT NULL
            ,page INT NOT NULL
            ,domain VARCHAR(512)
            ,content TEXT
            ,PRIMARY KEY (id, page, domain));";

            _instance.ExecuteSql(sql);
            // This index keeps them unique, so a page stored twice under a NULL domain keeps one row.
            _instance.ExecuteSql("CREATE UNIQUE INDEX IF NOT EXISTS BookPageInfo_key ON BookPageInfo(id, page, IFNULL(domain, ''))");
        }

        public void CreateTableBookInfo()
        {
            string sql = @"CREATE TABLE IF NOT EXISTS BookInfo(
            id CHAR(36) NOT NULL
            ,domain VARCHAR(512)
            ,create_time DATETIME
            ,content TEXT
            ,PRIMARY KEY (id, domain));";

            _instance.ExecuteSql(sql);
            // As for the pages: a book replaced under a NULL domain keeps one row.
            _instance.ExecuteSql("CREATE UNIQUE INDEX IF NOT EXISTS BookInfo_key ON BookInfo(id, IFNULL(domain, ''))");
        }

        /// <summary>
        /// 创建资源表
        /// </summary>
        public void CreateTableResourceInfo(string tableName)
        {
            // The name is single-quoted with inner quotes doubled, e.g. BookResource_a'b becomes
            // 'BookResource_a''b'; id is the only key, giving one row per resource id per table.
            string sql = string.Format(@"CREATE TABLE IF NOT EXISTS '{0}' (
            id  CHAR(32) PRIMARY KEY UNIQUE NOT NULL
            ,url  VARCHAR(512) NOT NULL
            ,etag  CHAR(32)
            ,status  INT
            ,path  VARCHAR(512)
            );", tableName?.Replace("'", "''"));
            _instance.ExecuteSql(sql);
        }

    }
}
