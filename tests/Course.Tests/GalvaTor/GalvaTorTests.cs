using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalvaTor.Common;
using GalvaTor.Common.Utils.Communicate;
using GalvaTor.Common.Utils.Config;
using GalvaTor.RandomSelection;
using Newtonsoft.Json.Linq;
using Xunit;
using Global = CourseCommon.Utils.Global;
using XmlHelper = CourseCommon.Utils.XmlHelper;

namespace Course.Tests.GalvaTor
{
    public class EventPoolTests
    {
        [Fact]
        public void DoEvent_ReachesTheHandlersOfItsIdUntilUnregistered()
        {
            var seen = new List<object>();
            EventHandler handler = (sender, args) => seen.Add(sender);
            string id = Guid.NewGuid().ToString();
            EventPool.Instance.RegisterEvent(id, handler);
            EventPool.Instance.DoEvent(id, "sent", EventArgs.Empty);
            EventPool.Instance.DoEvent(Guid.NewGuid().ToString(), "other id", EventArgs.Empty);
            EventPool.Instance.UnregisterEvent(id, handler);
            EventPool.Instance.DoEvent(id, "after unregister", EventArgs.Empty);
            Assert.Equal(new object[] { "sent" }, seen);
        }
    }

    public class ConfigTests
    {
        private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        // RecordInfoFactory reads the screens, which needs a display: it is left out here.
        [Fact]
        public void PlugConfigs_LoadTheShippedListAndSaveTheRecentlyUsed()
        {
            Assert.Equal("GalvaTor.dll", PlugConfigFactory.Instance.GetObjectPlugs().Single().Path);
            Assert.NotNull(UsedPlugConfigFactory.Instance.GetMenuPlugs());
            var before = Directory.GetFiles(BaseDir, "RecentlyUsedConfig.xml", SearchOption.AllDirectories).ToDictionary(f => f, File.ReadAllText);
            try
            {
                UsedPlugConfigFactory.Instance.Save(new Plugs { MenuPlugs = new List<Plug> { new Plug { Path = "Menu.dll" } } });
                // Mono writes the backslash path into "Config" or "config", one folder on Windows.
                var saved = Directory.GetFiles(BaseDir, "RecentlyUsedConfig.xml", SearchOption.AllDirectories)
                    .Select(f => XmlHelper.DeserializeFromFile<Plugs>(f));
                Assert.Contains(saved, plugs => plugs.MenuPlugs.Select(p => p.Path).SequenceEqual(new[] { "Menu.dll" }));
            }
            finally
            {
                foreach (var file in Directory.GetFiles(BaseDir, "RecentlyUsedConfig.xml", SearchOption.AllDirectories))
                {
                    if (!before.ContainsKey(file)) File.Delete(file);
                    else if (File.ReadAllText(file) != before[file]) File.WriteAllText(file, before[file]);
                }
            }
        }
    }

    /// <summary>
    /// Points the local service's URLs at a test server and back.
    /// </summary>
    public abstract class LocalServiceTest : IDisposable
    {
        private readonly string _host = Global.MINISERVER_HOST;

        internal LoopbackHttpServer Start(Func<string, string> answer)
        {
            var service = new LoopbackHttpServer(answer);
            Global.MINISERVER_HOST = service.Prefix;
            return service;
        }

        /// <summary>
        /// The next request whose URL contains part: its URL and, after a tab, its decoded body.
        /// </summary>
        internal static string Next(LoopbackHttpServer service, string part)
        {
            var request = service.Next(part);
            return request.Body?.Length > 0 ? request.Url + "\t" + Uri.UnescapeDataString(request.Body) : request.Url;
        }

        internal static JObject Info(string request)
        {
            return JObject.Parse(request.Substring(request.IndexOf("info=", StringComparison.Ordinal) + 5));
        }

        public void Dispose()
        {
            Global.MINISERVER_HOST = _host;
        }
    }

    public class HttpHelperTests : LocalServiceTest
    {
        [Fact]
        public void GetBroadcastData_ParsesTheUrlEncodedBroadcastOfTheLocalService()
        {
            using (var service = Start(r => Uri.EscapeDataString("{\"status\":1,\"msg\":\"OK\",\"broadcast\":{\"runing\":1,\"class_id\":\"12\",\"teacher_id\":\"7\",\"cache_addr\":\"web\"}}")))
            {
                BroadcastData data = HttpHelper.Instance.GetBroadcastData();
                Assert.Equal("/getBroadcast", Next(service, "getBroadcast"));
                Assert.Equal("12", data.class_id);
                Assert.Equal("7", data.teacher_id);
                Assert.False(data.IsNotInClass);
            }
        }

        [Fact]
        public void GetBroadcastData_IsNullWhenTheServiceFailsOrIsDown()
        {
            using (Start(r => "{\"status\":0,\"msg\":\"error\",\"broadcast\":{\"runing\":1}}"))
            {
                Assert.Null(HttpHelper.Instance.GetBroadcastData());
            }
            Assert.Null(HttpHelper.Instance.GetBroadcastData());
        }

        [Fact]
        public void Commands_GoToTheWebPageWithTheirCmdIdAndContent()
        {
            using (var service = Start(r => "{\"status\":1}"))
            {
                HttpHelper.Instance.SendRandomResultToWeb(RandomSelectType.Group, "\"g1\"");
                HttpHelper.Instance.SendResponderCommand(ResponserType.Start, 5);
                HttpHelper.Instance.SendQuitAndAssignHomeworkCommand();
                string random = Next(service, "sendopcmd");
                Assert.StartsWith("/sendopcmd?type=1&info=", random);
                Assert.Equal("{\"cmd_id\":38,\"source\":5,\"content\":{\"type\":5,\"rtype\":2,\"uids\":[\"g1\"]}}", Info(random).ToString(Newtonsoft.Json.Formatting.None));
                JObject responder = Info(Next(service, "sendopcmd"));
                Assert.Equal(32, (int)responder["cmd_id"]);
                Assert.Equal(5, (int)responder["content"]["ansNum"]);
                Assert.Equal(66, (int)Info(Next(service, "sendopcmd"))["cmd_id"]);
            }
        }

        [Fact]
        public void ScreenshotUploadImage_PostsToTheWebThenTellsTheStudentsToCapture()
        {
            using (var service = Start(r => r.Contains("ScreenshotQti") ? "{\"status\":1,\"msg\":\"ok\",\"recordset\":{\"dcomId\":\"d1\",\"resourceId\":\"r1\"}}" : "ok"))
            {
                Assert.True(HttpHelper.Instance.ScreenshotUploadImage(service.Host, "a+b", "5", "7"));
                string upload = Next(service, "ScreenshotQti");
                Assert.Contains("\t" + "info={\"param\":{\"code\":\"data:image/jpg;base64,a+b\",\"qtype\":\"5\",\"uid\":\"7\"}}", upload);
                JObject capture = Info(Next(service, "sendopcmd?type=4"));
                Assert.Equal("r1", (string)capture["content"]["resourceId"]);
                Assert.Equal((int)QuestionType.EssayQuestion, (int)capture["content"]["icom_id"]);
            }
        }

        [Fact]
        public void GetUploadPageNo_IsOnePastTheHighestPageUploaded()
        {
            using (var service = Start(r => "{\"status\":1,\"msg\":\"ok\",\"recordset\":[\"http://x/b/0.png\",\"http://x/b/3.png\",\"http://x/b/1.png\"]}"))
            {
                Assert.Equal(4, HttpHelper.Instance.GetUploadPageNo(service.Host, "p1"));
                Assert.Contains("getScreenshot&info={\"course_hour_publish_id\":\"p1\"}", Next(service, "getScreenshot"));
            }
        }
    }

    public class RandomDataManagerTests : LocalServiceTest
    {
        private LoopbackHttpServer StartClass(bool online4G, string online)
        {
            LoopbackHttpServer service = null;
            service = Start(r =>
                r.StartsWith("/getBroadcast") ? "{\"status\":1,\"msg\":\"ok\",\"broadcast\":{\"runing\":1,\"class_id\":\"12\",\"teacher_id\":\"7\",\"subject_id\":\"3\",\"cache_addr\":\"" + service.Host + "\",\"mqtt_online_url\":\"" + (online4G ? "http://" + service.Host + "/online" : "") + "\"}}"
                : r.Contains("getUserListByClassId") ? "{\"status\":1,\"msg\":\"ok\",\"recordset\":[{\"userid\":\"1\",\"real_name\":\"An\",\"avatar\":\"/a.png\"},{\"userid\":\"2\",\"real_name\":\"Bo\",\"avatar\":\"HTTP://img/b.png\"}]}"
                : r.Contains("getGroupUserInfo") ? "{\"status\":1,\"msg\":\"ok\",\"recordset\":{\"groups\":[{\"id\":\"g1\",\"leader\":\"1\",\"leaderName\":\"\",\"name\":\"G1\",\"students\":[{\"userid\":\"1\",\"real_name\":\"An\",\"avatar\":\"/a.png\"}]}]}}"
                : online);
            return service;
        }

        [Fact]
        public void InitData_LoadsTheRosterAndTheOnlineStudentsFromTheLocalService()
        {
            using (var service = StartClass(false, "{\"status\":1,\"msg\":\"ok\",\"recordset\":{\"users\":[\"2\",\"9\"]}}"))
            {
                var manager = new RandomDataManager();
                Assert.True(manager.InitData());
                Assert.Equal(new[] { "1", "2" }, manager.AllStudentList.Select(s => s.id));
                Assert.Equal("http://" + service.Host + "/a.png", manager.AllStudentList[0].image);
                Assert.Equal("HTTP://img/b.png", manager.AllStudentList[1].image);
                Assert.Equal(new[] { "2" }, manager.OnlineStudentList.Select(s => s.id));
                Assert.Equal("/activeUserList/?info={\"class_id\":12}", Next(service, "activeUserList"));
            }
        }

        [Fact]
        public void InitData_Reads4GOnlineIdsFromTheMqttUrl()
        {
            using (var service = StartClass(true, "{\"status\":1,\"msg\":\"ok\",\"recordset\":\"s1_a|x3_b|s2_c\"}"))
            {
                var manager = new RandomDataManager();
                Assert.True(manager.InitData());
                Assert.Equal(new[] { "1", "2" }, manager.OnlineStudentList.Select(s => s.id));
                Assert.Equal("/online", Next(service, "online"));
            }
        }

        [Fact]
        public void InitGroupUser_ParsesTheGroupsAndNamesAMissingLeader()
        {
            using (var service = StartClass(false, "{\"status\":1,\"msg\":\"ok\",\"recordset\":{\"users\":[]}}"))
            {
                var manager = new RandomDataManager();
                Assert.True(manager.InitData());
                Assert.True(manager.InitGroupUser());
                GroupData group = manager.GroupList.Single();
                Assert.Equal("组长：未设定", group.leaderName);
                Assert.Equal("http://" + service.Host + "/a.png", group.students.Single().image);
                Assert.EndsWith("\tinfo={\"inclass\":1,\"userid\":\"7\",\"edu_subject_id\":\"3\",\"class_id\":\"12\"}", Next(service, "getGroupUserInfo"));
            }
        }

        [Fact]
        public void InitData_FailsWithoutABroadcast()
        {
            using (Start(r => ""))
            {
                Assert.False(new RandomDataManager().InitData());
            }
        }
    }

    public class MiniServerCommManagerTests : LocalServiceTest
    {
        [Fact]
        public void PollsTheAirAppQueueAndSendsAsTheAirApp()
        {
            using (var service = Start(r => r.StartsWith("/getopcmd") ? "{\"cmd_id\":31,\"source\":4,\"content\":{\"type\":3}}" : "{\"status\":1}"))
            {
                var manager = new MiniServerCommManager();
                var pulled = new BlockingCollection<string>();
                var sent = new BlockingCollection<SendActionCompletedEventArgs>();
                manager.OnGetActionCompleted += (s, e) => pulled.Add(e._result);
                manager.OnSendActionCompleted += (s, e) => sent.Add(e);
                manager.StartGetAction();
                try
                {
                    Assert.True(pulled.TryTake(out string action, 5000));
                    Assert.Equal(3, (int)JObject.Parse(action)["content"]["type"]);
                    Assert.Equal("/getopcmd?type=5", Next(service, "getopcmd"));
                    manager.SendAction(53, "[{\"type\":0}]", MiniServerType.TeacherBrush);
                    Assert.True(sent.TryTake(out SendActionCompletedEventArgs args, 5000));
                    Assert.Equal("{\"status\":1}", args.result);
                    Assert.Equal(53, args.action.cmd_id);
                    Assert.Equal("/sendopcmd?type=16&info={\"cmd_id\":53,\"source\":5,\"content\":[{\"type\":0}]}", Next(service, "sendopcmd"));
                    manager.SendAction(53, "", MiniServerType.TeacherBrush);
                    Assert.True(sent.TryTake(out args, 5000));
                    Assert.Equal("{\"status\":1}", args.result);
                }
                finally
                {
                    manager.StopGetAction();
                }
            }
        }
    }
}
