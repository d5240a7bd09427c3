/*
 * Reads an image resource's id, url, url_thumb, width and height from JSON; the constructor does
 * not fill ImagePath.
 */
using Ebook.Infrastructure.Player;
using Newtonsoft.Json.Linq;

namespace Ebook.Adapter.PlayerEntitys
{
    /// <summary>
    /// 资源文件(图片)
    /// </summary>
    public class EbCover : IEbCover
    {
        public EbCover(JToken j)
        {
            // Every key is required: a missing one makes its indexer return null, and the call
            // made on it throws.
            Id = j["id"].ToString();
            Url = j["url"].ToString();
            Width = j["width"].ToObject<int>();
            Height = j["height"].ToObject<int>();
            UrlThumb = j["url_thumb"].ToString();
        }

        public int Height { get; set; }
        public string Id { get; set; }
        public string Url { get; set; }
        public string UrlThumb { get; set; }
        public string ImagePath { get; set; }
        public int Width { get; set; }
    }
}
