using System;
using System.IO;
using System.Net;
using System.Text;

namespace CourseCommon.Utils
{
    public static class HttpHelper
    {
        /// <summary>
        /// GETs the url and returns the body read with the given encoding (UTF-8 when empty), or ""
        /// when the request fails or times out (timeout in milliseconds).
        /// </summary>
        public static string GetResponseString(string url, int timeout = 5000, string encoding = "")
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = timeout;
                request.ReadWriteTimeout = timeout;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(),
                    string.IsNullOrEmpty(encoding) ? Encoding.UTF8 : Encoding.GetEncoding(encoding)))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
