/*
 * Maps one BookPageInfo row, where id, page and domain together are the key columns of the stored
 * page content.
 */
using Ebook.Utils;

namespace Ebook.DataBase.Entity.DB
{
    [Table("BookPageInfo")]
    public class PageInfo
    {
        [Column("id", true)]
        public string id { get; set; }
        [Column("page", true)]
        public int page { get; set; }
        [Column("domain", true)]
        public string domain { get; set; }
        [Column("content")]
        public string content { get; set; }
    }
}
