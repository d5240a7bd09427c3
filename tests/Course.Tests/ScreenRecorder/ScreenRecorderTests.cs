using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CourseCommon.Utils;
using Newtonsoft.Json;
using ScreenRecorder.Model;
using Xunit;

namespace Course.Tests.ScreenRecorder
{
    /// <summary>
    /// Tests that point Global.MINISERVER_HOST at a loopback server share this collection.
    /// </summary>
    [Collection("Global")]
    public class ScreenRecorderTests
    {
        /// <summary>
        /// The recorder starts as its window does, through the SDK's wrapper (its helper shows a WPF
        /// MessageBox, which Mono can't load), and the SDK stand-in answers through the message
        /// callback; the toolbar's stop (action 81 to target 19) reaches the recorder's handler
        /// through its poll of the local service, also after a poll that failed, and stops it.
        /// </summary>
        [Fact]
        public void RecordingStartsAndStopsOnTheStopActionPolledAfterAFailedPoll()
        {
            var messages = new BlockingCollection<int>();
            ScreenRecorderSDK.RecordMessageCallBack callBack = (h, type, data) => messages.Add(h);
            Assert.True(ScreenRecorderSDK.InitScreenRecordSDK() >= 0 && ScreenRecorderSDK.SetRecordMessageCallBack(callBack) >= 0);
            int handle = ScreenRecorderSDK.CreateScreenRecordTask();
            Assert.True(handle >= 0);
            Assert.True(ScreenRecorderSDK.StartScreenRecordTask(handle, new ScreenRecorderSDK.RecordParams { width = 800, height = 600, enable_microphone = 1 }) >= 0);
            Assert.True(messages.TryTake(out var started, 1000));
            Assert.Equal(handle, started);

            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var queries = new ConcurrentQueue<string>();
            var server = new Thread(() =>
            {
                try
                {
                    for (int n = 0; ; n++)
                    {
                        HttpListenerContext context = listener.GetContext();
                        queries.Enqueue(context.Request.Url.PathAndQuery);
                        // The first poll fails; every later one gets the toolbar's stop.
                        context.Response.StatusCode = n == 0 ? 500 : 200;
                        byte[] body = Encoding.UTF8.GetBytes(n == 0 ? "" : "{\"cmd_id\":81,\"source\":4,\"content\":{}}");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            }) { IsBackground = true };
            server.Start();

            string host = Global.MINISERVER_HOST;
            Global.MINISERVER_HOST = "http://127.0.0.1:" + port + "/";
            var manager = new MiniServerCommManager();
            var received = new BlockingCollection<string>();
            manager.OnGetActionCompleted += (s, e) => received.Add(e._result);
            try
            {
                manager.startGetAction();
                Assert.True(received.TryTake(out string result, 10000));
                Assert.Equal(81, JsonConvert.DeserializeObject<MSAction>(result).cmd_id);
                Assert.True(queries.Count >= 2);
                Assert.All(queries, q => Assert.Equal("/getopcmd?type=19", q));
                Assert.True(ScreenRecorderSDK.StopScreenRecordTask(handle) >= 0);
                Assert.True(messages.TryTake(out var stopped, 1000));
                Assert.Equal(handle, stopped);
                GC.KeepAlive(callBack);
            }
            finally
            {
                manager.stopGetAction();
                Global.MINISERVER_HOST = host;
                listener.Stop();
            }
        }
    }
}
