using Ebook.DataBase.Entity.DB;
using System;
using System.Collections.Generic;

namespace Ebook.DataBase.DAO
{
    /// <summary>
    /// All data access for books, pages and per-book resource tables. A null domain means records
    /// that have no source.
    /// </summary>
    public interface IDaoService : IDisposable
    {
        /// <summary>
        /// 获取资源信息
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="resId">资源ID</param>
        ResourceInfo GetResourceInfo(string tableName, string resId);

        /// <summary>
        /// 获取所有资源信息
        /// </summary>
        /// <param name="tableName">表名</param>
        List<ResourceInfo> GetResourceInfos(string tableName);

        /// <summary>
        /// 获取书籍信息
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="domain">应用来源</param>
        BookInfo GetBookInfo(string bookId, string domain);

        /// <summary>
        /// 获取书页信息
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="startPage">开始页</param>
        /// <param name="endPage">结束页</param>
        /// <param name="domain">应用来源</param>
        List<PageInfo> GetBookPageInfo(string bookId, int startPage, int endPage, string domain);

        /// <summary>
        /// Returns all pages of a book for one domain, or for a NULL domain when domain is empty.
        /// </summary>
        List<PageInfo> GetBookPageInfos(string bookId, string domain);

        /// <summary>
        /// 插入或替换书籍信息
        /// </summary>
        /// <param name="info"></param>
        bool ReplaceBookInfo(BookInfo info);

        /// <summary>
        /// 插入页面信息
        /// </summary>
        /// <param name="info"></param>
        bool InsertPageInfo(PageInfo info);

        /// <summary>
        /// 删除页信息
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="domain"></param>
        /// <returns></returns>
        int DeletePageInfo(string bookId, string domain);

        /// <summary>
        /// 插入资源
        /// </summary>
        /// <param name="info"></param>
        bool InsertResourceInfo(ResourceInfo info);

        /// <summary>
        /// 更新资源
        /// </summary>
        /// <param name="info"></param>
        bool UpdateResourceInfo(ResourceInfo info);

        /// <summary>
        /// 更新或插入资源
        /// </summary>
        /// <param name="info"></param>
        bool ReplaceResourceInfo(ResourceInfo info);
    }
}
