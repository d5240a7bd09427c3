using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ebook.Adapter.PlayerEntitys
{
    public class EbPage : IEbPage
    {
        /// <summary>
        /// 新建空页
        /// </summary>
        /// <param name="index">页码</param>
        public EbPage(int index)
        {
            Index = index;
            // Even page indexes are the left page of a spread and odd ones the right, so page 0
            // is Left and page 1 is Right.
            PageType = Index % 2 == 0 ? PageType.Left : PageType.Right;
        }

        public EbPage(JToken j, int index)
        {
            Index = index;
            PageType = Index % 2 == 0 ? PageType.Left : PageType.Right;
            Id = j["id"].ToString();
            //Cover，封面文件列表
            Cover = new EbCover(j["cover"]);
            //Origin，起始页码，用于标记特殊页码页面在整个视图中的排序
            Origin = j["origin"].ToObject<List<int>>();
            //Page no，单本视图中的页码id集合
            Pageno = j["page_no"].ToObject<int>();
            // An empty "content" value gives an empty list. Otherwise each property value of the
            // object becomes one content item.
            if (string.IsNullOrEmpty(j["content"].ToString()))
            {
                Content = new List<IEbContent>();
            }
            else
            {
                var jps = j["content"].Value<JObject>().Properties();
                Content = new List<IEbContent>();
                foreach (var jp in jps)
                {
                    EbContent c = new EbContent(jp.Value, this);
                    // A content whose Load failed has a null Region and is left out.
                    if (c.Region != null)
                    {
                        Content.Add(c);
                    }
                }
                // Contents are ordered by region sequence, not by key order.
                Content = Content.OrderBy(p => p.Region.Seq).ToList();
            }
        }
        #region interface IPage.
        public List<IEbContent> Content { get; set; }
        public IEbCover Cover { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// MaxContentSeq and MinContentSeq are not set here and stay 0 unless assigned elsewhere.
        /// </summary>
        public int MaxContentSeq { get; set; }
        public int MinContentSeq { get; set; }
        public List<int> Origin { get; set; }

        public int Pageno { get; set; }
        public int Index { get; }

        public PageType PageType { get; set; }
        #endregion
    }
}
