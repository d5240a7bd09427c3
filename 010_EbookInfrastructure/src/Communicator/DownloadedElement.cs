/*
 * Pairs a source url with a local path, both set by the constructor.
 */
namespace Ebook.Infrastructure.Communicator
{
    public class DownloadedElement
    {
        public string url { set; get; }
        public string path { set; get; }

        public DownloadedElement(string _url,string _path) {
            url = _url;
            path = _path;
        }
    }
}
