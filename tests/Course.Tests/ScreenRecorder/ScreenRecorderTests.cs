using System;
using System.Collections.Concurrent;
using System.Net;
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

            // The first poll fails; every later one gets the toolbar's stop.
            int polls = 0;
            var service = new LoopbackHttpServer(url => polls++ == 0 ? (object)HttpStatusCode.InternalServerError : "{\"cmd_id\":81,\"source\":4,\"content\":{}}");

            string host = Global.MINISERVER_HOST;
            Global.MINISERVER_HOST = service.Prefix;
            var manager = new MiniServerCommManager();
            var received = new BlockingCollection<string>();
            manager.OnGetActionCompleted += (s, e) => received.Add(e._result);
            try
            {
                manager.startGetAction();
                Assert.True(received.TryTake(out string result, 10000));
                Assert.Equal(81, JsonConvert.DeserializeObject<MSAction>(result).cmd_id);
                Assert.True(service.Requests.Count >= 2);
                Assert.All(service.Requests, r => Assert.Equal("/getopcmd?type=19", r.Url));
                Assert.True(ScreenRecorderSDK.StopScreenRecordTask(handle) >= 0);
                Assert.True(messages.TryTake(out var stopped, 1000));
                Assert.Equal(handle, stopped);
                GC.KeepAlive(callBack);
            }
            finally
            {
                manager.stopGetAction();
                Global.MINISERVER_HOST = host;
                service.Dispose();
            }
        }
    }
}
