using Ebook.Utils;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Course.Tests.EbookData
{
    [CollectionDefinition("EbookData")]
    public class EbookDataCollection : ICollectionFixture<EbookServer> { }

    /// <summary>
    /// The book API and its media on 127.0.0.1, with the cache in a temp folder. A book starts at
    /// page 5 and ends at page 8; page n has the cover c{n}.png and one audio a{n}.mp3.
    /// </summary>
    public class EbookServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public string Base { get; }
        public volatile bool Offline;
        public volatile string CreateTime = "2024-01-01 10:00:00";
        /// <summary>
        /// Appended to the media's names, so that every file changes and with it its ETag.
        /// </summary>
        public volatile string Edition = "";
        public ConcurrentDictionary<string, int> Gets { get; } = new ConcurrentDictionary<string, int>();
        public ConcurrentBag<string> Ranges { get; } = new ConcurrentBag<string>();

        public EbookServer()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            Base = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}";
            tcp.Stop();
            _listener.Prefixes.Add(Base + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            PathConst.Root = Path.Combine(Path.GetTempPath(), "ebookdata-" + Guid.NewGuid().ToString("N"));
            HttpHelper.ApiBase = Base;
        }

        public static byte[] Media(string name) => Encoding.UTF8.GetBytes("media " + name + new string('x', 100));

        public static void WaitFor(Func<bool> done)
        {
            var until = DateTime.Now.AddSeconds(15);
            while (!done() && DateTime.Now < until) Thread.Sleep(50);
            Assert.True(done());
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); } catch { return; }
                var path = ctx.Request.Url.AbsolutePath;
                var q = ctx.Request.QueryString;
                if (ctx.Request.HttpMethod == "GET") Gets.AddOrUpdate(path, 1, (k, n) => n + 1);
                byte[] body = null;
                if (Offline) ctx.Response.StatusCode = 500;
                else if (path == "/api/ebook/book_info")
                    body = Encoding.UTF8.GetBytes("{\"recordset\":{\"create_time\":\"" + CreateTime + "\",\"book_info\":{\"start_page\":5,\"end_page\":8}," +
                        "\"chapter_pages\":{\"2\":{\"start\":7,\"end\":8,\"name\":\"Two\",\"pid\":\"0\",\"level\":1},\"1\":{\"start\":5,\"end\":6,\"name\":\"One\",\"pid\":\"0\",\"level\":1}}}}");
                else if (path == "/api/ebook/page_info")
                {
                    var pages = new StringBuilder();
                    // Each page also holds a content entry without region or type, which the reader leaves out.
                    for (int n = int.Parse(q["start_page"]); n <= int.Parse(q["end_page"]); n++)
                        pages.Append(pages.Length > 0 ? "," : "").Append("{\"id\":\"p" + n + "\",\"cover\":{\"id\":\"c" + n + "\",\"url\":\"" + Base + "/media/c" + n + ".png\",\"width\":8,\"height\":8,\"url_thumb\":\"\"}," +
                            "\"origin\":[" + n + "],\"page_no\":" + n + ",\"content\":{\"k\":{\"id\":\"a" + n + "\",\"link\":[{\"type\":\"click\",\"files\":[{\"url\":\"" + Base + "/media/a" + n + ".mp3\"}]}]," +
                            "\"refer\":[],\"region\":{\"type\":\"rect\",\"seq\":1,\"space\":[0,0,1,1]},\"type\":\"audio\"},\"x\":{\"id\":\"x" + n + "\",\"link\":[],\"refer\":[]}}}");
                    body = Encoding.UTF8.GetBytes("{\"recordset\":{\"pageInfos\":[" + pages + "]}}");
                }
                else if (path.StartsWith("/media/") && !path.Contains("missing"))
                {
                    body = Media(path.Substring(7) + Edition);
                    // A corrupt file's ETag is not the MD5 of what arrives.
                    ctx.Response.Headers["ETag"] = "\"" + BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(path.Contains("corrupt") ? new byte[0] : body)).Replace("-", "") + "\"";
                    var range = ctx.Request.Headers["Range"];
                    if (range != null)
                    {
                        Ranges.Add(path + " " + range);
                        body = body.Skip(int.Parse(range.Substring(6).TrimEnd('-'))).ToArray();
                        ctx.Response.StatusCode = 206;
                    }
                }
                else ctx.Response.StatusCode = 404;
                if (body != null)
                {
                    ctx.Response.ContentLength64 = body.Length;
                    if (ctx.Request.HttpMethod != "HEAD") ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Closes the reader's adapter as the reader does, so no download or database thread is
        /// left for the process's exit.
        /// </summary>
        public void Dispose()
        {
            Ebook.Adapter.Adapter.Instance.Dispose();
            _listener.Close();
        }
    }
}
