/*
 * Parses one view content from JSON into an id, position-ordered media links, referenced content
 * ids, a region and a type. It keeps its owner page so that a content referring to another can be
 * resolved on that page. On any parse exception Load clears every parsed field and logs the error.
 */
using Ebook.Infrastructure.Player;
using Ebook.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ebook.Adapter.PlayerEntitys
{
    /// <summary>
    /// 描述视图的内容
    /// </summary>
    public class EbContent:IEbContent
    {
        public EbContent(JToken j, IEbPage ownerPage)
        {
            OnwerPage = ownerPage;
            Load(j);
        }

        public void Load(JToken j)
        {
            // A missing key makes its indexer return null, so the call made on it throws into the
            // catch.
            try
            {
                Id = j["id"].ToString();
                //Link，logo文件列表（比如图片，视频，音频）
                var linkArr = j["link"].ToObject<JArray>();
                Link = new List<IEbLink>();
                if (linkArr != null)
                {
                    // Index holds each link's position in the JSON array, so sorting by it keeps
                    // the array order.
                    int i = 0;
                    foreach (var l in linkArr)
                    {
                        Link.Add(new EbLink(l) { Index = i });
                        i++;
                    }
                    Link = Link.OrderBy(p => p.Index).ToList();
                }
                //Refer，引用（影用的列表中内容（图片，视频，音频等））
                Refer = j["refer"].ToObject<List<string>>();
                Region = new EbRegion(j["region"]);
                Type = j["type"].ToString();
            }
            catch (Exception e)
            {
                // The fields are cleared together, so a null Region marks a failed load.
                Id = null;
                Link = null;
                Refer = null;
                Region = null;
                Type = null;
                LogHelper.Error("EbContent：Load(JToken j) error! " + e);
            }
        }
        #region interface IEbContent
        public IEbPage OnwerPage { get; }

        [JsonIgnore]
        public string ReferId
        {
            get
            {
                if (!HasRefer)
                    return string.Empty;
                return Refer[0];
            }
        }

        public bool HasRefer
        {
            get
            {
                // A null Refer counts as no reference.
                return Refer?.Count > 0;
            }
        }

        public IEbContent ReferContent
        {
            get
            {
                // With no reference the content resolves to itself; otherwise it resolves to the
                // first page content whose Id equals Refer[0], or to null if none matches.
                if (!HasRefer)
                    return this;
                return OnwerPage.Content.FirstOrDefault(rc => rc.Id.Equals(Refer[0]));
            }
        }
        #endregion

        public int PlayingVol { get; set; }

        public string Id { get; set; }
        public List<IEbLink> Link { get; set; }
        public JObject Props { get; set; }
        public List<string> Refer { get; set; }
        public IEbRegion Region { get; set; }
        public string Type { get; set; }
    }
}
