using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using CourseCommon.Utils;
using CourseToolBar;
using CourseToolBar.Live;
using log4net;
using log4net.Appender;
using log4net.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using Xunit;

namespace Course.Tests.CourseToolBar
{
    public class ToolBarTests
    {
        [Fact]
        public void PolledActionArrivesAndCommandGoesToItsTarget()
        {
            int polls = 0;
            using (var service = new LoopbackHttpServer(url => url.StartsWith("/getopcmd")
                ? (polls++ == 0 ? "{\"cmd_id\":57,\"source\":3,\"content\":{\"teacher_id\":\"7\"}}" : "")
                : "{\"status\":1,\"msg\":\"\"}"))
            {
                Global.MINISERVER_HOST = service.Prefix;
                var manager = new MiniServerCommManager();
                var polled = new TaskCompletionSource<string>();
                var sent = new TaskCompletionSource<SendActionCompletedEventArgs>();
                manager.OnGetActionCompleted += (s, e) => { if (e._result.Length > 0) polled.TrySetResult(e._result); };
                manager.OnSendActionCompleted += (s, e) => sent.TrySetResult(e);
                manager.StartGetAction();
                try
                {
                    Assert.True(polled.Task.Wait(5000));
                    var action = JsonConvert.DeserializeObject<MSAction>(polled.Task.Result);
                    Assert.Equal(57, action.cmd_id);
                    Assert.Equal("7", action.content["teacher_id"].ToString());
                    Assert.Equal("4", service.Next().Request.QueryString["type"]);

                    manager.sendAction(31, "{\"type\":1}", 5);
                    Assert.True(sent.Task.Wait(5000));
                    Assert.False(sent.Task.Result.error);
                    var request = service.Next("/sendopcmd").Request;
                    Assert.Equal("5", request.QueryString["type"]);
                    var info = JObject.Parse(request.QueryString["info"]);
                    Assert.Equal(31, (int)info["cmd_id"]);
                    Assert.Equal(1, (int)info["content"]["type"]);
                }
                finally
                {
                    manager.StopGetAction();
                }
            }
        }

        [Fact]
        public void LayoutIsSentAndTheReplyWithItsGuidReadBack()
        {
            using (var service = new LoopbackHttpServer(url => "{\"status\":1,\"msg\":\"\"}"))
            {
                Global.MINISERVER_HOST = service.Prefix;
                var layout = new ToolbarData { teacher_id = "7", version = 3, data = new List<ButtonData> { new ButtonData { name = "vote", text = "投票", category = "main", sort = 2 } } };
                var pull = new SendManager { Source = 4, ServerTarget = 1, API = "/api/?q=json/ebag/mutualTool/barToolList" };
                MSAction reply = null;
                pull.Successd += (s, o) => reply = (MSAction)o;
                pull.Start(new MiniServerCommManager(), layout);

                var request = service.Next().Request;
                Assert.Equal("1", request.QueryString["type"]);
                var info = JObject.Parse(request.QueryString["info"]);
                Assert.Equal(91, (int)info["cmd_id"]);
                Assert.Equal(pull.API, (string)info["content"]["api"]);
                Assert.Equal("vote", (string)info["content"]["data"]["data"][0]["name"]);

                var answer = new JObject { { "guid", pull.GUID }, { "result", new JObject { { "status", 1 }, { "recordset", JObject.FromObject(layout) } } } };
                var other = new MSAction(91, 1, new JObject { { "guid", "other" }, { "result", new JObject() } }.ToString());
                Assert.False(SendManager.HandleSendSuccessdEvent(other, pull));
                var action = new MSAction(91, 1, answer.ToString());
                Assert.True(SendManager.HandleSendSuccessdEvent(action, pull));
                Assert.False(SendManager.HandleSendSuccessdEvent(action, pull));
                var back = reply.content["result"]["recordset"].ToObject<ToolbarData>();
                Assert.Equal(3, back.version);
                Assert.Equal("投票", back.data.Single().text);
            }
        }

        [Fact]
        public void FailedSendTellsOnlyTheManagerThatSentIt()
        {
            Global.MINISERVER_HOST = "http://127.0.0.1:" + LoopbackHttpServer.FreePort() + "/";
            var manager = new MiniServerCommManager();
            var save = new SendManager { Source = 4, ServerTarget = 1, API = "save" };
            var pull = new SendManager { Source = 4, ServerTarget = 1, API = "pull" };
            var invalid = new TaskCompletionSource<string>();
            save.Invalid += (s, info) => invalid.TrySetResult("save");
            pull.Invalid += (s, info) => invalid.TrySetResult("pull");
            manager.OnSendActionCompleted += (s, e) =>
            {
                Assert.True(e.error);
                SendManager.HandleSendErrorEvent(e.action, pull);
                SendManager.HandleSendErrorEvent(e.action, save);
            };
            save.Start(manager, new ToolbarData { teacher_id = "7" });
            Assert.True(invalid.Task.Wait(10000));
            Assert.Equal("save", invalid.Task.Result);
        }

        [Fact]
        public void RoomCreationPostsTheInfoFormAsMultipart()
        {
            using (var api = new LoopbackHttpServer(url => "{\"status\":1,\"recordset\":{\"app_id\":1400,\"id\":55,\"usersig\":\"s\"}}"))
            {
                var form = new MultiPartFormData();
                form.AddFormText("info", "{\"user_id\":7,\"class_id\":3}");
                form.PrepareFormData();
                string response = HttpUtil.SendPost(api.Prefix + "api/?q=json/apps/live/room/create", form, 3000);
                var room = JObject.Parse(response)["recordset"].ToObject<CreateLiveRoomData>();
                Assert.Equal(55u, room.id);
                Assert.Null(room.live_src);

                var (request, _, body) = api.Next();
                Assert.Equal("POST", request.HttpMethod);
                Assert.Equal("multipart/form-data; boundary=" + form.Boundary, request.ContentType);
                Assert.Contains("Content-Disposition: form-data; name=\"info\"\r\n\r\n{\"user_id\":7,\"class_id\":3}\r\n", body);
                Assert.EndsWith("--" + form.Boundary + "--", body);
            }
        }

        [Fact]
        public void PptControlFallsBackToKeysAndReportsBadContent()
        {
            var repository = LogManager.CreateRepository(Guid.NewGuid().ToString());
            var memory = new MemoryAppender();
            BasicConfigurator.Configure(repository, memory);
            ILog log = LogManager.GetLogger(repository.Name, "ppt");

            PPTController.PPTControl(JObject.Parse("{\"action\":3}"), log, log);
            Assert.Contains(memory.GetEvents(), e => e.RenderedMessage == "PPTController:use KeyControll");

            memory.Clear();
            PPTController.PPTControl(JObject.Parse("{\"action\":\"x\"}"), log, log);
            Assert.Contains(memory.GetEvents(), e => e.RenderedMessage.StartsWith("PPTController:pptControl parse content failed"));
            Assert.DoesNotContain(memory.GetEvents(), e => e.RenderedMessage == "PPTController:use KeyControll");
        }

        /// <summary>
        /// ChatManager holds a HandleCenter, a WPF class, so it cannot load under Mono; this runs its
        /// connection the way it makes it: the broker from getMqttServerInfo's data, a t&lt;user&gt;_
        /// client id, clean session, 5 s keep-alive, chat_&lt;room&gt; at QoS 2, payload as UTF-8 text.
        /// </summary>
        [Fact]
        public void ChatConnectsToTheBrokerAndHandsRoomMessagesOn()
        {
            int port = LoopbackHttpServer.FreePort();
            using (var broker = Process.Start(new ProcessStartInfo("mosquitto", "-p " + port) { UseShellExecute = false, RedirectStandardError = true }))
            {
                try
                {
                    string serverInfo = "{\"errcode\":0,\"errmsg\":\"\",\"data\":{\"url\":\"tcp://127.0.0.1:" + port + "\",\"username\":\"u\",\"password\":\"p\"}}";
                    var info = JsonConvert.DeserializeObject<ChatApiResponse>(serverInfo).data.ToObject<ChatServerInfo>();
                    var client = new MqttClient(info.GetHost(), info.GetHostPort(), false, null);
                    var subscribed = new TaskCompletionSource<bool>();
                    var received = new TaskCompletionSource<string>();
                    var closed = new TaskCompletionSource<bool>();
                    client.MqttMsgSubscribed += (s, e) => subscribed.TrySetResult(true);
                    client.MqttMsgPublishReceived += (s, e) => received.TrySetResult(System.Text.Encoding.UTF8.GetString(e.Message));
                    client.ConnectionClosed += (s, e) => closed.TrySetResult(true);

                    byte result = 255;
                    for (int i = 0; i < 50 && result == 255; i++)
                    {
                        try { result = client.Connect("t42_" + Guid.NewGuid().ToString().Substring(0, 4), info.Username, info.Password, true, 5); }
                        catch (Exception) { System.Threading.Thread.Sleep(100); }
                    }
                    Assert.Equal(MqttMsgConnack.CONN_ACCEPTED, result);
                    client.Subscribe(new[] { "chat_1001" }, new[] { MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE });
                    Assert.True(subscribed.Task.Wait(5000));

                    Process.Start("mosquitto_pub", "-p " + port + " -q 2 -t chat_1001 -m \"同学们 好\"").WaitForExit(5000);
                    Assert.True(received.Task.Wait(5000));
                    Assert.Equal("同学们 好", received.Task.Result);

                    broker.Kill();
                    Assert.True(closed.Task.Wait(5000));
                    Assert.False(client.IsConnected);
                }
                finally
                {
                    if (!broker.HasExited) broker.Kill();
                }
            }
        }
    }
}
