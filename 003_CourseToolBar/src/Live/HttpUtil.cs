using System.IO;
using System.Net;
using System.Text;

namespace CourseToolBar.Live
{
    /// <summary>
    /// POSTs for the live APIs: a multipart form, or a body of a given content type. Returns the
    /// answer as UTF-8 text; a failed request throws.
    /// </summary>
    public static class HttpUtil
    {
        public static string SendPost(string url, MultiPartFormData data, int timeout)
        {
            return SendPost(url, data.GetFormData().ToArray(), "multipart/form-data; boundary=" + data.Boundary, timeout);
        }

        public static string SendPost(string url, string body, string contentType, int timeout)
        {
            return SendPost(url, Encoding.UTF8.GetBytes(body), contentType, timeout);
        }

        private static string SendPost(string url, byte[] body, string contentType, int timeout)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = contentType;
            request.Timeout = timeout;
            request.ReadWriteTimeout = timeout;
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
