/*
 * Holds one resource row plus in-memory fields. book_id selects the per-book table, and
 * OperationType chooses insert, update or replace when the record is written. DealCount counts
 * handling attempts.
 */
using Ebook.Infrastructure;
using Ebook.Utils;
using System.Collections.Concurrent;

namespace Ebook.DataBase.Entity.DB
{
    [Table("ResourceInfo")]
    public class ResourceInfo : ICacheData
    {
        [Column("id", true)]
        public string id { get; set; }
        [Column("url")]
        public string url { get; set; }

        [Column("status")]
        public int status { get; set; }


        /// <summary>
        /// Backing field for IsUpdate; neither carries a Column attribute.
        /// </summary>
        bool isUpdate = false;
        [Column("path")]
        public string path { get; set; }
        [Column("etag")]
        public string etag { get; set; }
        /// <summary>
        /// tb_xxx_xxx_xxx
        /// </summary>
        public string book_id { get; set; }
        /// <summary>
        /// 完整的文件下载路径
        /// </summary>
        public string download_path { get; set; }

        public bool IsUpdate
        {
            get { return isUpdate; }
            set { isUpdate = value;}
        }

        /// <summary>
        /// 操作类型: 插入、更新、替换
        /// </summary>
        public OperationType OperationType { get; set; }

        /// <summary>
        /// 处理次数
        /// </summary>
        public int DealCount { get; set; }

        /// <summary>
        /// 处理次数3次以下
        /// </summary>
        public bool CanDeal { get => DealCount < 3; }
    }
}
