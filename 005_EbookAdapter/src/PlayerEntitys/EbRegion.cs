/*
 * Reads a content region's type, its sequence number and a list of double values from JSON.
 */
using Ebook.Infrastructure.Player;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Ebook.Adapter.PlayerEntitys
{
    /// <summary>
    /// 内容区域
    /// </summary>
    public class EbRegion : IEbRegion
    {
        public EbRegion(JToken j)
        {
            Type = j["type"].ToString();
            // Seq is the key that EbPage sorts a page's contents by.
            Seq = j["seq"].ToObject<int>();
            Space = j["space"].ToObject<List<double>>();
        }

        #region interface IRegion
        public int Seq { get; set; }
        public List<double> Space { get; set; }
        public string Type { get; set; }
        #endregion
    }
}
