/*
 * Parses a link's type and its file array, creating each file with a back-reference to this link
 * and its position in the array.
 */
using Ebook.Infrastructure.Player;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ebook.Adapter.PlayerEntitys
{
    public class EbLink : IEbLink
    {
        public EbLink(JToken j)
        {
            Type = j["type"].ToString();
            var filesArr = j["files"].ToObject<JArray>();
            Files = new List<IEbFile>();
            if (filesArr != null)
            {
                // Positions start at 0 in array order, so sorting by Index keeps that order and
                // the last file has Index Files.Count - 1.
                int i = 0;
                foreach (var l in filesArr)
                {
                    Files.Add(new EbFile(l, this, i));
                    i++;
                }
                Files = Files.OrderBy(p => p.Index).ToList();
            }
        }

        #region interface IEbLink
        public List<IEbFile> Files { get; set; }
        public string Type { get; set; }
        public int Index { get; set; }
        #endregion
    }
}
