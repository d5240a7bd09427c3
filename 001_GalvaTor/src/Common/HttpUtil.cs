/*
 * Builds and runs HTTP requests with HttpWebRequest. The SendPost overloads create a request,
 * write its body and return it with the response still unread, and GetResponse(HttpWebRequest)
 * then reads that response as UTF-8 text. The Tuple-returning helpers do both steps and turn any
 * exception into (false, message) instead of throwing. The bare SendPost(url) and
 * GetRsponseHeaderText let exceptions reach the caller. Both string-body SendPost overloads also
 * change the process-wide ServicePointManager connection limit, and that change affects requests
 * made later anywhere in the process.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace GalvaTor.Common
{
    public class HttpUtil
    {
        //默认文本
        public const string Normal = "application/x-www-form-urlencoded";
        //Json 文本
        public const string Json = "application/json";

        // HTTP 用户代理
        public const string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

        /// <summary>
        /// HTTP POST方法
        /// 使用不同的ContentType
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static HttpWebRequest SendPost(string uri, string param, string contentType)
        {
            // Sets the process-wide default connection limit rather than a limit for this request,
            // so later requests to any host use it too.
            System.Net.ServicePointManager.DefaultConnectionLimit = 50;
            // ContentLength must be the UTF-8 byte count, not the character count: a param of "a中"
            // is 2 characters but 4 bytes.
            byte[] requestData = Encoding.UTF8.GetBytes(param);
            //创建发送请求对象
            var request = (HttpWebRequest)WebRequest.Create(uri);
            try
            {
                // Timeout is in milliseconds, so this request gets 5 seconds to get its request
                // stream and its response.
                request.Timeout = 5000;
                request.Method = "POST";
                request.ContentType = contentType;
                request.ContentLength = requestData.Length;
                // A null proxy sends the request straight to the host, bypassing any system proxy
                // setting.
                request.Proxy = null;
                // With KeepAlive false the connection is closed after this exchange instead of
                // being kept for reuse.
                request.KeepAlive = false;
                request.UseDefaultCredentials = true;
                //请求数据
                using (var newStream = request.GetRequestStream())
                {
                    // The body is written here, before the method returns; the reply is only read
                    // once the caller passes the returned request to GetResponse.
                    newStream.Write(requestData, 0, requestData.Length);
                }
                return request;
            }
            catch
            {
                // Rethrows unchanged, so callers see the original exception and its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Same as the overload above but with a caller-chosen timeout in milliseconds; proxy,
        /// keep-alive and credentials keep their defaults.
        /// </summary>
        public static HttpWebRequest SendPost(string uri, string param, string contentType, int timeout)
        {
            ServicePointManager.DefaultConnectionLimit = 50;
            byte[] requestData = Encoding.UTF8.GetBytes(param);
            //创建发送请求对象
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Timeout = timeout;
            request.Method = "POST";
            request.ContentType = contentType;
            request.ContentLength = requestData.Length;
            using (var newStream = request.GetRequestStream())
            {
                newStream.Write(requestData, 0, requestData.Length);
            }
            return request;
        }

        /// <summary>
        /// POST发送byte[]
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="param"></param>
        /// <param name="contentType"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static HttpWebRequest SendPost(string uri, byte[] param, string contentType, int timeout)
        {
            //创建发送请求对象
            var request = (HttpWebRequest)WebRequest.Create(uri);
            // Timeout is in milliseconds; the body is sent chunked over a keep-alive connection.
            request.Timeout = timeout;
            request.Method = "POST";
            request.ContentType = contentType;
            request.ContentLength = param.Length;
            request.KeepAlive = true;
            request.SendChunked = true;

            int index = 0;

            using (var newStream = request.GetRequestStream())
            {
                int bufferSize = 4096;

                // Each block is copied into a fresh array before it is written: a 10000-byte param
                // goes out as 4096, 4096 and 1808 bytes, leaving index at 10000. An empty array
                // skips the loop and only flushes.
                while(index < param.Length)
                {
                    byte[] iBuffer = null;
                    // The last block is cut to the bytes that remain, so BlockCopy never reads
                    // past the end of param.
                    if ((param.Length - index) < bufferSize)
                    {
                        iBuffer = new byte[param.Length - index];
                    }
                    else
                    {
                        iBuffer = new byte[bufferSize];
                    }

                    if (iBuffer != null && iBuffer.Length > 0)
                    { 
                        Buffer.BlockCopy(param, index, iBuffer, 0, iBuffer.Length);
                        newStream.Write(iBuffer, 0, iBuffer.Length);
                        index += iBuffer.Length;
                    }


                }
                newStream.Flush();
            }
            return request;
        }

        /// <summary>
        /// 获取HTTP请求的反馈结果
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static string GetResponse(HttpWebRequest req)
        {
            // Returns an empty string when req is null or the response has no stream.
            string result = string.Empty;
            //请求结果
            if (req != null)
            {
                try
                {
                    // GetResponse waits for the reply; error status codes surface as WebException,
                    // which is rethrown below.
                    using (var response = req.GetResponse())
                    {
                        Stream retStream = response.GetResponseStream();
                        if (retStream != null)
                        {
                            StreamReader strRd = new StreamReader(retStream, Encoding.UTF8);
                            string temp;
                            // Reading line by line drops the line breaks, so a body of "a\nb"
                            // comes back as "ab".
                            while ((temp = strRd.ReadLine()) != null)
                            {
                                result += temp;
                            }
                            retStream.Close();
                            strRd.Close();
                        }
                    }
                }
                catch
                {
                    throw;
                }
            }
            return result;
        }

        /// <summary>
        ///     POST请求 使用默认的application/x-www-form-urlencoded
        /// </summary>
        /// <param name="url"></param>
        /// <param name="param"></param>
        /// <param name="contentType"> </param>
        /// <returns></returns>
        public static Tuple<bool, string> GetResponse(string url, string param, string contentType = Normal)
        {
            try
            {
                // Sending and reading both run inside the try, so a failure at either step returns
                // false with the exception message in Item2.
                string GetJsonString = GetResponse(SendPost(url, param, contentType));
                return new Tuple<bool, string>(true, GetJsonString);
            }
            catch (Exception ex)
            {
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        ///     GET 请求, the whole request in the URL
        /// </summary>
        public static Tuple<bool, string> GetResponse(string url)
        {
            // Passes no extra parameters, so the URL is used as given and the 2-second GET timeout
            // applies.
            return CreateGetHttpResponse(url);
        }

        /// <summary>
        /// POST with an empty body, the whole command in the URL; the answer is read so the
        /// exchange completes.
        /// </summary>
        public static string SendPost(string url)
        {
            // There is no try here, so network and status errors propagate to the caller, unlike
            // in the Tuple-returning helpers.
            return GetResponse(SendPost(url, "", Normal));
        }

        /// <summary>
        ///     GET 请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="param"></param>
        /// <param name="contentType"> </param>
        /// <returns></returns>
        public static Tuple<bool, string> CreateGetHttpResponse(string url, string param = null, string contentType = Normal)
        {
            try
            {
                // The parameters go in the query string.
                if (!string.IsNullOrEmpty(param))
                {
                    // Example: ".../p?x=1" with param "y=2" becomes ".../p?x=1&y=2", and ".../p"
                    // becomes ".../p?y=2". param is appended as given, so it must already be
                    // URL-encoded.
                    url += (url.Contains("?") ? "&" : "?") + param;
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "Get";
                // Two-second timeout, shorter than the POST helpers use.
                request.Timeout = 2000;
                request.ContentType = contentType;
                request.UserAgent = DefaultUserAgent;
                // Reuses the request-reading overload, so line breaks are dropped in the same way
                // and any failure falls into the catch below.
                string json = GetResponse(request);
                return new Tuple<bool, string>(true, json);
            }
            catch (Exception ex)
            {
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        public static string GetRsponseHeaderText(string url, string headerName)
        {
            string result = string.Empty;
            HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(url);
            // NoCacheNoStore sends the request to the server every time and keeps the reply out of
            // the cache, so the header reflects the server's current answer.
            webReq.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            // Exceptions from GetResponse, including error status codes, are not caught in this
            // method.
            using (HttpWebResponse httpWebResponse = (HttpWebResponse)webReq.GetResponse())
            {
                if (webReq.HaveResponse)
                {
                    // Returns the named header's value; the empty result below is reached only if
                    // HaveResponse is false.
                    return httpWebResponse.GetResponseHeader(headerName);
                }
            }
            return result;
        }  
    }
}
