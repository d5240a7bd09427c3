using Ebook.DataBase.DAO;
using Ebook.DataBase.Entity.DB;
using Ebook.Infrastructure;
using Ebook.Utils;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Ebook.DataBase
{
    /// <summary>
    /// Keeps one book's resource records in memory and persists resource changes through the base
    /// class queue, every record of a batch.
    /// </summary>
    public class DataBaseManager : ProcessDataBase<ResourceInfo>
    {
        private IDaoService _daoService;
        private string _bookId;
        protected override string ThreadName { get; } = "DataBaseManager";

        protected override int Interval { get; } = 200;


        /// <summary>
        /// A batch is sent as soon as one record waits, but it holds every record queued since the
        /// last batch.
        /// </summary>
        protected override int ProcessCount { get; } = 1;

        public DataBaseManager()
        {
            // Init runs before the DAO service is created, so the base class setup cannot use the
            // service.
            Init();
            _daoService = new DaoServiceImpl();
        }

        List<ResourceInfo> _resourceInfoList;

        /// <summary>
        /// Only the cached list is searched, never the database; bookId is not checked, so the
        /// answer comes from whichever book GetBookInfo last loaded.
        /// </summary>
        public ResourceInfo GetResourceInfo(string bookId, string resId)
        {
            try
            {
                ResourceInfo ret = null;
                if (_resourceInfoList != null)
                {
                    // Searches from the end so the most recently added record wins when an id
                    // appears more than once, since UpdateResourceInfo appends rather than
                    // replaces.
                    for (int i = _resourceInfoList.Count - 1; i >= 0; i--)
                    {
                        if (_resourceInfoList[i].id == resId)
                        {
                            ret = _resourceInfoList[i];
                            break;
                        }
                    }
                }

                return ret;
            }
            catch (Exception e)
            {
                LogHelper.Error("GetResourceInfo error: " + e.ToString());
                return null;
            }
        }

        public BookInfo GetBookInfo(string bookId, string domain)
        {
            try
            {
                // Switching to a different book drops the cached resource list so it is reloaded
                // for the new book; so does a list that no book has loaded yet (staged updates
                // recorded at start).
                if (_bookId != bookId)
                {
                    _resourceInfoList = null;
                }
                _bookId = bookId;
                if (_resourceInfoList == null)
                {
                    // The result can be null when the resource table does not exist yet; the table
                    // is then created and the next call loads again.
                    _resourceInfoList = _daoService.GetResourceInfos(bookId);
                }
                return _daoService.GetBookInfo(bookId, domain);
            }
            catch (Exception e)
            {
                LogHelper.Error("GetBookInfo error: " + e.ToString());
                return null;
            }
        }

        public List<PageInfo> GetBookPageInfo(string bookId, int startPage, int endPage, string domain)
        {
            return _daoService.GetBookPageInfo(bookId, startPage, endPage, domain);
        }

        /// <summary>
        /// 修改内存中的 ResourceInfo
        /// 存储时存储 Replace 数据只往队列里放Replace类型的数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool UpdateResourceInfo(ResourceInfo info, OperationType type)
        {
            try
            {
                // The operation type is set on every call, but only Replace changes the cache and
                // the queue; Insert and Update return true without storing anything.
                info.OperationType = type;
                if(type == OperationType.Replace)
                {
                    if(_resourceInfoList == null)
                    {
                        _resourceInfoList = new List<ResourceInfo>();
                    }
                    // Appends even if a record with the same id is already cached; lookups find
                    // the newest copy because they search from the end.
                    _resourceInfoList?.Add(info);
                    Enqueue(info);
                }
                return true;
            }
            catch (Exception e)
            {
                LogHelper.Error("UpdateResourceInfo error: " + e.ToString());
                return false;
            }
        }

        public bool UpdateBookInfo(BookInfo info)
        {
            // A null info sets the cached book id to null, so the next GetBookInfo reloads the
            // resource list.
            _bookId = info?.id;
            return _daoService.ReplaceBookInfo(info);
        }

        public bool InsertBookPageInfo(PageInfo info)
        {
            return _daoService.InsertPageInfo(info);
        }

        public int DeletePageInfo(string bookId, string domain)
        {
            return _daoService.DeletePageInfo(bookId, domain);
        }

        protected override bool ProcessDatas(IEnumerable<ResourceInfo> t)
        {
            try
            {
                foreach (var curInfo in t)
                {
                    switch (curInfo.OperationType)
                    {
                        case OperationType.Insert:_daoService.InsertResourceInfo(curInfo);break;
                        case OperationType.Update:_daoService.UpdateResourceInfo(curInfo);break;
                        case OperationType.Replace:_daoService.ReplaceResourceInfo(curInfo);break;
                    }
                }
                return true;
            }
            catch (Exception err)
            {
                LogHelper.Error("ProcessDatas error: " + err.ToString());
                return false;
            }
        }

        public override void Dispose()
        {
            // The queue is stopped before the DAO service is released, so a pending write does not
            // run against a disposed service.
            base.Dispose();
            _daoService.Dispose();
        }
    }
}
