using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace Ebook.Utils
{
    /// <summary>
    /// The e-textbook web API. Domain is the API base for this launch (the reader's "domain"
    /// argument); when it is empty the base is the appSettings value EbookApiBase.
    /// </summary>
    public static class HttpHelper
    {
        public static string Domain { get; set; }

        public static string ApiBase { get; set; } = ConfigurationManager.AppSettings["EbookApiBase"];

        public static string GetAPIBookInfo(string bookId)
        {
            return GetString($"/api/ebook/book_info?resource_id={Uri.EscapeDataString(bookId ?? "")}");
        }

        public static string GetAPIBookPageInfo(string bookId, int startPage, int endPage)
        {
            return GetString($"/api/ebook/page_info?resource_id={Uri.EscapeDataString(bookId ?? "")}&start_page={startPage}&end_page={endPage}");
        }

        /// <summary>
        /// HEAD request; the ETag comes back without its quotes.
        /// </summary>
        public static bool GetLengthAndEtagByUrl(string url, out long length, out string etag)
        {
            length = 0;
            etag = string.Empty;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";
                request.Timeout = 10000;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    length = GetContentLength(response);
                    etag = GetEtag(response).Trim('"');
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("GetLengthAndEtagByUrl error, url=" + url + "\r\n" + e);
                return false;
            }
        }

        public static string GetEtag(HttpWebResponse response)
        {
            return response.Headers["ETag"] ?? string.Empty;
        }

        public static long GetContentLength(HttpWebResponse response)
        {
            return response.ContentLength;
        }

        private static string GetBase()
        {
            var host = string.IsNullOrEmpty(Domain) ? ApiBase : Domain;
            return (host.Contains("://") ? host : "http://" + host).TrimEnd('/');
        }

        /// <summary>
        /// The body of a GET, or string.Empty when the request fails.
        /// </summary>
        private static string GetString(string pathAndQuery)
        {
            var url = pathAndQuery;
            try
            {
                url = GetBase() + pathAndQuery;
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 30000;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("Http GET error, url=" + url + "\r\n" + e);
                return string.Empty;
            }
        }
    }
}
