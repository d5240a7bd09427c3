/*
 * Holds one audio file's URL from a link's JSON, together with its owning link and its position in
 * that link's file list.
 */
using Ebook.Infrastructure.Player;
using Newtonsoft.Json.Linq;
using System;

namespace Ebook.Adapter.PlayerEntitys
{
    /// <summary>
    /// 资源文件（音频）
    /// </summary>
    public class EbFile : IEbFile
    {
        public EbFile(JToken j, EbLink onwerLink, int index)
        {
            Url = j["url"].ToString();
            OnwerLink = onwerLink;
            Index = index;
        }

        #region interface IEbFile

        public EbLink OnwerLink { get; }

        public string AudioPath { get; set; }

        public bool IsLast
        {
            get
            {
                // True only for the final file, e.g. index 2 of 3; it is meaningful only once the
                // owning link's constructor has filled Files.
                return Index.Equals(OnwerLink.Files.Count - 1);
            }
        }

        public int Index { get; }

        public string Url { get; set; }
        #endregion
    }
}
