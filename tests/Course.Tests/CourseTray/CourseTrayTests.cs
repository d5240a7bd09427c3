using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CourseCommon.Utils;
using CourseTray;
using CourseTray.HWPad;
using CourseTray.HWPad.Entity;
using CourseTray.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Course.Tests.CourseTray
{
    /// <summary>
    /// The tray's jobs that run without WPF, against the local message service and the web API
    /// stood up on 127.0.0.1. One collection: they set Global and bind the service's port.
    /// </summary>
    [Collection("LocalMessageService")]
    public class CourseTrayTests
    {
        private const string Ok = "{\"status\":1,\"msg\":\"ok\"}";

        [Fact]
        public void PolledActionReachesHandlerAndSentActionReachesService()
        {
            using (var service = new LoopbackHttpServer(url => url.StartsWith("/getopcmd") ? "{\"cmd_id\":60,\"source\":4,\"content\":{\"text\":\"hi\"}}" : Ok))
            {
                Global.MINISERVER_HOST = service.Prefix;
                var manager = new MiniServerCommManager();
                string polled = null;
                var sent = new ManualResetEventSlim();
                SendActionCompletedEventArgs sendResult = null;
                manager.OnGetActionCompleted += (s, e) => polled = polled ?? e._result;
                manager.OnSendActionCompleted += (s, e) => { sendResult = e; sent.Set(); };
                manager.startGetAction();
                try
                {
                    Assert.Contains("/getopcmd?type=3", service.Next("/getopcmd").Url);
                    SpinWait.SpinUntil(() => polled != null, 5000);
                    Assert.Equal(60, JObject.Parse(polled)["cmd_id"].Value<int>());

                    manager.sendAction(57, "{\"teacher_id\":\"t1\"}", 4);
                    var request = service.Next("/sendopcmd");
                    Assert.StartsWith("/sendopcmd?type=4&info=", request.Url);
                    var action = JObject.Parse(request.Url.Substring("/sendopcmd?type=4&info=".Length));
                    Assert.Equal(57, action["cmd_id"].Value<int>());
                    Assert.Equal((int)MSAction.Source.SRC_CLIENT, action["source"].Value<int>());
                    Assert.Equal("t1", (string)action["content"]["teacher_id"]);
                    Assert.True(sent.Wait(5000));
                    Assert.False(sendResult.error);

                    // The action reaches the service whole, whatever characters its content holds.
                    manager.sendAction(57, "{\"teacher_id\":\"t+1&2\"}", 4);
                    Assert.Equal("t+1&2", (string)JObject.Parse(service.Next("/sendopcmd").Request.QueryString["info"])["content"]["teacher_id"]);

                    // An empty content goes as {}; an unknown target sends nothing and reports an error.
                    manager.sendAction(78, "", 1);
                    Assert.EndsWith("\"content\":{}}", service.Next("/sendopcmd?type=1&").Url);
                    sent.Reset();
                    manager.sendAction(5, "", 99);
                    Assert.True(sent.Wait(1000));
                    Assert.True(sendResult.error);
                }
                finally
                {
                    manager.stopGetAction();
                }
            }
        }

        [Fact]
        public void NginxPortKeptInRangeWrittenAndReported()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "moudle/nginx/conf");
            Directory.CreateDirectory(dir);
            string conf = Path.Combine(dir, "nginx.conf");
            File.WriteAllText(conf, "http {\n listen 8080;\n}\nrtmp {\n  server {\n    listen 50000;\n  }\n}\n");
            using (var service = new LoopbackHttpServer(url => Ok, 40080))
            {
                new NginxManager().UpdateConfigFilePort();
                var port = JObject.Parse(service.Next("/updateNginxPort?info=").Url.Split(new[] { "info=" }, StringSplitOptions.None)[1])["port"].Value<int>();
                Assert.InRange(port, NginxManager.AvailablePortMin, NginxManager.AvailablePortMax);
                string written = File.ReadAllText(conf);
                Assert.Contains("listen " + port + ";", written);
                Assert.Contains("listen 8080;", written);
            }
        }

        [Fact]
        public void ClickerAnswersPostedPerQuestionType()
        {
            using (var api = new LoopbackHttpServer(url => Ok))
            {
                Global.API_HOST = api.Prefix;
                var rfid = new RFIDManager();
                rfid.StudentList = new List<StudentInfo>
                {
                    new StudentInfo { userid = "u0", datiqi_id = "0A0B0C0D" }, // the same clicker given twice: the later student keeps it
                    new StudentInfo { userid = "u1", datiqi_id = "0A0B0C0D" },
                    new StudentInfo { userid = "u2", datiqi_id = "305419896" }, // decimal id of clicker 12345678
                    new StudentInfo { userid = "u3", datiqi_id = "" },
                    new StudentInfo { userid = "u4", datiqi_id = "100000000" }, // decimal id of clicker 05F5E100
                };
                var map = typeof(RFIDManager).GetMethod("parseStudentList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rfid, null);
                Assert.Equal("u4", ((System.Collections.Hashtable)map)["05F5E100"]);
                typeof(RFIDManager).GetField("m_hashDeviceidWithUserid", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, map);

                Func<int, string, JArray, string> ask = (type, keys, users) =>
                {
                    rfid.StartAnswer(new StartAnswerCmdContent { id = 1, question_type = type, qti_id = "q" + type, contents = JObject.Parse("{\"course_hour_publish_id\":\"c9\",\"instruction_id\":\"77\"}"), users = users });
                    RFIDManager.ProcessDelegate(2, 0, keys);
                    var request = api.Next("api_dist/?q=json/ebag/");
                    RFIDManager.StopAnswer("q" + type);
                    return request.Url;
                };
                string twoClickers = "{\"AnswerKey\":[{\"ID\":\"0A0B0C0D\",\"Key\":\"CAH\"},{\"ID\":\"12345678\",\"Key\":\"%\"}]}";

                var multi = Answers(ask(RFIDManager.QUESTION_TYPE_MULTICHOICE, twoClickers.Replace("%", "DB"), new JArray()));
                Assert.Equal("AC", multi["u1"]);
                Assert.Equal("BD", multi["u2"]);

                var trueFalse = Answers(ask(RFIDManager.QUESTION_TYPE_TRUEFALSE, twoClickers.Replace("CAH", "V").Replace("%", "X"), new JArray()));
                Assert.Equal("T", trueFalse["u1"]);
                Assert.Equal("F", trueFalse["u2"]);

                // Only the students asked answer.
                var single = Answers(ask(RFIDManager.QUESTION_TYPE_SINGLECHOICE, twoClickers.Replace("%", "BA"), new JArray("u2")));
                Assert.Equal(new[] { "u2" }, single.Keys.ToArray());
                Assert.Equal("B", single["u2"]);
                Assert.Equal("B", Answers(ask(RFIDManager.QUESTION_TYPE_SINGLECHOICE, twoClickers.Replace("%", "HB"), new JArray("u2")))["u2"]);

                // The buzzer takes the first "H" and goes to the responder API.
                string quiz = ask(RFIDManager.QUESTION_TYPE_QUIZ, twoClickers.Replace("CAH", "H").Replace("%", "H"), new JArray());
                Assert.Contains("Iclass/Responder/studentRequest&info=", quiz);
                var info = JObject.Parse(quiz.Split(new[] { "info=" }, StringSplitOptions.None)[1]);
                Assert.Equal("u1", (string)info["userid"]);
                Assert.Equal(77, info["instruction_id"].Value<int>());
            }
        }

        /// <summary>
        /// With no clicker receiver (the SWHidApi stand-in finds none), the tray's first connect,
        /// a class's start, its end (action 2) and the exit all run to their end: the receiver is
        /// reported as not connected.
        /// </summary>
        [Fact]
        public void NoClickerReceiverStartFinishAndExitRunThrough()
        {
            var rfid = new RFIDManager();
            Assert.False(rfid.ConnectRFID());
            Assert.Equal((3, RFIDManager.RFID_ERROR_NOUSBDEVICE), (RFIDManager.DeviceStatus, RFIDManager.ErrorCode));
            var reported = new List<RFIDStatusEventArgs>();
            RFIDStatusChangedEventHandler handler = reported.Add;
            RFIDManager.OnStatusChanged += handler;
            try
            {
                rfid.StartClass("c1", "http://127.0.0.1:9/");
                RFIDManager.StopClass();
                rfid.Exit();
            }
            finally
            {
                RFIDManager.OnStatusChanged -= handler;
            }
            Assert.Equal((3, RFIDManager.RFID_ERROR_NOUSBDEVICE), (reported.Single().rfid_status, reported.Single().error_code));
        }

        private static Dictionary<string, string> Answers(string saveRecordUrl)
        {
            Assert.Contains("datiqi/saveRecord&info=", saveRecordUrl);
            var info = JObject.Parse(saveRecordUrl.Split(new[] { "info=" }, StringSplitOptions.None)[1]);
            return info["userContent"].ToDictionary(u => (string)u["userid"], u => (string)u["answer"]);
        }

        [Fact]
        public void PadAnswersQueuedAndPosted()
        {
            using (var api = new LoopbackHttpServer(url => Ok))
            {
                var pads = new PendoPadManager();
                pads.SetWhiteList(new List<HWDeviceInfo> { new HWDeviceInfo { DeviceMac = "AA", UserId = "u1" }, new HWDeviceInfo { DeviceMac = "BB", UserId = "u2" } });
                // Question text holding '#', '&' and '+' is escaped: a bare '#' cut the answers off.
                var qti = JObject.Parse("{\"qid\":5,\"stem\":\"1 + 1 & 2 #\"}");
                pads.StartAnswer(new StartAnswerCmdContent { id = 9, question_type = 2, qti_id = "q", contents = qti, users = new JArray() }, api.Prefix);
                try
                {
                    // Two answers before the post thread wakes are both signalled and go in one batch.
                    pads.AddPostAnswer(new HWAnswer { Userid = "u1", Answer = "A", Timelength = "10", Type = TopicType.SingleChoice, QtiContent = qti, CommandId = 9 });
                    pads.AddPostAnswer(new HWAnswer { Userid = "u2", Answer = "B", Timelength = "20", Type = TopicType.SingleChoice, QtiContent = qti, CommandId = 9 });
                    var posted = new Dictionary<string, string>();
                    for (var request = api.Next("datiqi/saveRecord"); request.Request != null && posted.Count < 2; request = posted.Count < 2 ? api.Next("datiqi/saveRecord") : default)
                    {
                        foreach (var pair in Answers(request.Url))
                        {
                            posted[pair.Key] = pair.Value;
                        }
                    }
                    Assert.Equal("A", posted["u1"]);
                    Assert.Equal("B", posted["u2"]);

                    // A handwritten answer is uploaded as its PNG.
                    string png = Path.Combine(Path.GetTempPath(), "tray_pad_answer.png");
                    File.WriteAllBytes(png, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
                    pads.AddPostAnswer(new HWAnswer { Userid = "u1", Answer = png, Timelength = "30", Type = TopicType.Subjective, QtiContent = qti, CommandId = 9 });
                    var upload = api.Next("writingboard/saveRecord");
                    Assert.Equal("POST", upload.Request.HttpMethod);
                    Assert.Contains("name=\"userfile\"; filename=\"tray_pad_answer.png\"", upload.Body);
                    Assert.Contains("\"userid\": \"u1\"", upload.Url);

                    // An answer signalled while the domain is empty is posted once it is back.
                    pads.m_strDomain = "";
                    pads.AddPostAnswer(new HWAnswer { Userid = "u2", Answer = "C", Timelength = "40", Type = TopicType.SingleChoice, QtiContent = qti, CommandId = 9 });
                    Thread.Sleep(1500);
                    pads.m_strDomain = api.Prefix;
                    Assert.Equal("C", Answers(api.Next("datiqi/saveRecord").Url)["u2"]);
                }
                finally
                {
                    pads.Stop();
                }
            }
        }

        [Fact]
        public void PadKeyAnswersQueuedUnderTheStudentsAsked()
        {
            using (var service = new LoopbackHttpServer(url => Ok, 40080))
            {
                Func<List<HWDeviceInfo>> devices = () => new List<HWDeviceInfo> { new HWDeviceInfo { DeviceMac = "AA", UserId = "u1" }, new HWDeviceInfo { DeviceMac = "BB", UserId = "u2" } };
                var pads = new RobotpenPadManager();
                pads.SetWhiteList(devices());
                pads.StartAnswer(new StartAnswerCmdContent { id = 4, question_type = 3, qti_id = "q", contents = new JObject(), users = new JArray("u1") }, service.Prefix);
                try
                {
                    // The class is refreshed while the question runs: its students stay asked.
                    pads.SetWhiteList(devices());
                    var keyAnswer = typeof(RobotpenPadManager).GetMethod("OnDeviceKeyAnswer", BindingFlags.NonPublic | BindingFlags.Instance);
                    keyAnswer.Invoke(pads, new object[] { "BB", new List<KeyPressType> { KeyPressType.A } });
                    keyAnswer.Invoke(pads, new object[] { "aa", new List<KeyPressType> { KeyPressType.C, KeyPressType.OK, KeyPressType.A } });
                    var posted = Answers(service.Next("datiqi/saveRecord").Url);
                    Assert.Equal(new[] { "u1" }, posted.Keys.ToArray());
                    Assert.Equal("AC", posted["u1"]);
                }
                finally
                {
                    pads.Stop();
                }
            }
        }

        [Fact]
        public void PadClassLoadedAnsweredAndEnded()
        {
            string devices = "{\"data\":{\"result\":[{\"userId\":\"u1\",\"deviceMac\":\"AA\",\"deviceType\":1},{\"userId\":\"u2\",\"deviceMac\":\"BB\",\"deviceType\":1}]}}";
            string cards = "{\"status\":1,\"msg\":\"ok\",\"recordset\":[{\"mac\":\"m1\",\"IP Address\":\"10.0.0.5\",\"weight\":\"1\"}]}";
            using (var service = new LoopbackHttpServer(url => url.Contains("getDeviceListByClassId") ? devices : url.Contains("getMoreNetCardInfo") ? cards : Ok, 40080))
            {
                Global.API_WEB_HOST = service.Prefix.TrimEnd('/');
                var pads = new HWPadManager();
                pads.StartClass("c1", service.Prefix, false);
                Assert.Contains("classId=c1&deviceType=0", service.Next("getDeviceListByClassId").Url);
                Assert.NotNull(service.Next("getFileCache").Request);

                pads.StartAnswer(new StartAnswerCmdContent { id = 3, question_type = 7, qti_id = "q", contents = new JObject(), users = new JArray() });
                Assert.Contains("{\"type\":\"2\"}", service.Next("updatePadStatus").Url);

                // Refreshing the class frees the seat of a student whose pad left it.
                devices = devices.Replace("{\"userId\":\"u1\",\"deviceMac\":\"AA\",\"deviceType\":1},", "");
                pads.StartClass("c1", service.Prefix, true);
                Assert.Contains("\"class_id\":\"c1\",\"user_id\":\"u1\"", service.Next("removeStudentSPS").Url);

                pads.StopAnswer(true);
                pads.StopClass();
                Assert.Contains("{\"type\":\"2\"}", service.Next("updatePadDevices").Url);
            }
        }

        [Fact]
        public void UpgradeDownloadedValidatedAndUnzipped()
        {
            string source = Path.Combine(Path.GetTempPath(), "tray_update_src");
            string zipFile = source + ".zip";
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "setup.exe"), "installer");
            File.Delete(zipFile);
            System.IO.Compression.ZipFile.CreateFromDirectory(source, zipFile);
            byte[] zip = File.ReadAllBytes(zipFile);
            string upgradeDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ebag", "upgrade");
            using (var server = new LoopbackHttpServer(url => url.EndsWith("tray_update.zip") ? (object)zip : "not a zip"))
            {
                Func<string, List<int>> download = name =>
                {
                    var manager = new UpgradeManager(server.Prefix + name);
                    var statuses = new List<int>();
                    var done = new ManualResetEventSlim();
                    manager.OnDownloadStatusChange += (s, status) =>
                    {
                        statuses.Add(status);
                        if (status == UpgradeManager.DOWNLOAD_UNZIPPING_FILE_COMPLETE || status == UpgradeManager.DOWNLOAD_UNZIPPING_FILE_ERROR || status == UpgradeManager.DOWNLOAD_ERROR || status == UpgradeManager.DOWNLOAD_VALIDATE_ERROR)
                        {
                            done.Set();
                        }
                    };
                    manager.startDownload();
                    Assert.True(done.Wait(10000));
                    return statuses;
                };

                Assert.Equal(new[] { UpgradeManager.DOWNLOAD_GET_REMOTE_FILE_SIZE, UpgradeManager.DOWNLOAD_START, UpgradeManager.DOWNLOAD_COMPLETE, UpgradeManager.DOWNLOAD_VALIDATE_IN_PROGRESS, UpgradeManager.DOWNLOAD_VALIDATE_COMPLETE, UpgradeManager.DOWNLOAD_UNZIPPING_FILE, UpgradeManager.DOWNLOAD_UNZIPPING_FILE_COMPLETE }, download("tray_update.zip"));
                Assert.Equal("installer", File.ReadAllText(Path.Combine(upgradeDir, "tray_update", "setup.exe")));
                Assert.Equal(UpgradeManager.DOWNLOAD_UNZIPPING_FILE_ERROR, download("tray_broken.zip").Last());
            }
            Directory.Delete(Path.Combine(upgradeDir, "tray_update"), true);
        }

        [Fact]
        public void UpdaterStartsTheConfiguredExe()
        {
            string root = Path.GetDirectoryName(typeof(global::updater.updater).Assembly.Location);
            string marker = Path.Combine(root, "updater_started");
            string script = Path.Combine(root, "updater_target.sh");
            File.Delete(marker);
            File.WriteAllText(script, "#!/bin/sh\ntouch updater_started\n");
            Process.Start("chmod", "+x " + script).WaitForExit();
            File.WriteAllText(Path.Combine(root, "updater.conf"), "{\"updater\":{\"exe_name\":\"updater_target.sh\"}}");

            new global::updater.updater().Start();
            Assert.True(SpinWait.SpinUntil(() => File.Exists(marker), 5000));
        }
    }
}
