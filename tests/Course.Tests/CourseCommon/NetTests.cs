using System;
using System.Net;
using System.Threading;
using CourseCommon.Utils;
using Xunit;

namespace Course.Tests.CourseCommon
{
    public class HttpHelperTests
    {
        [Fact]
        public void GetResponseString_ReturnsTheBody()
        {
            using (var server = new LoopbackServer("200 OK", "{\"status\":1,\"msg\":\"好\"}"))
            {
                Assert.Equal("{\"status\":1,\"msg\":\"好\"}", HttpHelper.GetResponseString(server.Url + "getBroadcast"));
                Assert.StartsWith("GET /getBroadcast ", server.RequestLine);
            }
        }

        [Fact]
        public void GetResponseString_IsEmptyOnErrorStatusAndOnTimeout()
        {
            using (var server = new LoopbackServer("500 Internal Server Error", "boom"))
            {
                Assert.Equal("", HttpHelper.GetResponseString(server.Url, 3000, ""));
            }
            using (var server = new LoopbackServer(null, null))
            {
                Assert.Equal("", HttpHelper.GetResponseString(server.Url, 500));
            }
        }
    }

    public class CTWebClientTests
    {
        [Fact]
        public void DownloadDataAsyncWithTimeout_CancelsAndHandsTheClientToTheHandler()
        {
            using (var server = new LoopbackServer(null, null))
            using (var client = new CTWebClient { Timeout = 300 })
            {
                object timedOut = null;
                var completed = new ManualResetEventSlim();
                var timeoutRaised = new ManualResetEventSlim();
                DownloadDataCompletedEventArgs result = null;
                client.TimeoutEventHandler += o => { timedOut = o; timeoutRaised.Set(); };
                client.DownloadDataCompleted += (s, e) => { result = e; completed.Set(); };
                client.DownloadDataAsyncWithTimeout(new Uri(server.Url), "token");
                Assert.True(completed.Wait(10000));
                Assert.True(timeoutRaised.Wait(10000));
                Assert.Same(client, timedOut);
                Assert.True(result.Cancelled);
                Assert.Equal("token", result.UserState);
            }
        }

        [Fact]
        public void DownloadDataAsyncWithTimeout_AnsweredInTime_RaisesNoTimeout()
        {
            using (var server = new LoopbackServer("200 OK", "{\"status\":1}"))
            using (var client = new CTWebClient { Timeout = 1500 })
            {
                bool timedOut = false;
                var completed = new ManualResetEventSlim();
                DownloadDataCompletedEventArgs result = null;
                client.TimeoutEventHandler += o => timedOut = true;
                client.DownloadDataCompleted += (s, e) => { result = e; completed.Set(); };
                client.DownloadDataAsyncWithTimeout(new Uri(server.Url), null);
                Assert.True(completed.Wait(10000));
                Thread.Sleep(2000);
                Assert.False(timedOut);
                Assert.Equal("{\"status\":1}", System.Text.Encoding.UTF8.GetString(result.Result));
            }
        }
    }
}
