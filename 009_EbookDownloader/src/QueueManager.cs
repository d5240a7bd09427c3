/*
 * Lock-guarded list used as the download queue; the head entry is the one being worked on and
 * stays in place until RemoveFrontInfo.
 */
using Ebook.DataBase.Entity.DB;
using System;
using System.Collections.Generic;


namespace Ebook.Downloader
{
    public enum DownloadStatus
    {
        None = 0,
        Downloaded = 1,
        Downloading = 2,
    }

    public class QueueManager
    {
        private List<ResourceInfo> _downloadList;

        public List<ResourceInfo> DownloadList
        {
            get { return _downloadList; }
        }

        public bool IsEmpty
        {
            get { return (_downloadList.Count == 0); }
        }

        public QueueManager()
        {
            _downloadList = new List<ResourceInfo>();
        }

        // 取队列头部的元素，未下载完成的标记为下载中
        public ResourceInfo GetFrontInfo()
        {
            lock (_downloadList)
            {
                // Throws if the list is empty; the download thread, its only caller, checks
                // IsEmpty first.
                ResourceInfo info = _downloadList[0];
                
                // 判断是否是未下载的文件
                if(info.status != (int)DownloadStatus.Downloaded)
                {
                    info.status=(int)DownloadStatus.Downloading;
                }
                return info;
            }
        }

        // 移除
        public void RemoveFrontInfo(ResourceInfo info)
        {
            if (info == null || IsEmpty == true)
                return;

            lock (_downloadList)
            {
                _downloadList.Remove(info);
            }
        }

        // 添加到队列
        public void AddtoQueue(ResourceInfo info, bool isFront = true)
        {
            lock (_downloadList)
            {
                int pos = -1;
                // pos is the first entry not marked Downloading, i.e. just behind the item in
                // progress. Example: [A Downloading, B None] with C added at the front gives [A,
                // C, B]; an empty list leaves pos at -1, so C is appended.
                for (int i = 0; i < _downloadList.Count; i++)
                {
                    if (_downloadList[i].status != (int)DownloadStatus.Downloading)
                    {
                        pos = i;
                        break;
                    }
                }

                List<ResourceInfo> lst = _downloadList.FindAll(item => item.id.Equals(info.id));
                if(lst!=null&&lst.Count!=0)
                {
                    // When an entry with the same id is already queued, that existing object is
                    // inserted again instead of the new one, so the new url and IsUpdate values
                    // are not used.
                    info = lst[0];
                }

                if (isFront == true && pos >= 0)
                {
                    _downloadList.Insert(pos, info);
                    return;
                }

                _downloadList.Add(info);
            }
        }
    }
}
