using System.Collections.Concurrent;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SpeechTranscriber;
using SpeechTranscriber.SpeechTrans;
using Xunit;

namespace Course.Tests.SpeechTranscriber
{
    public class BDSpeechTransTests
    {
        private readonly BlockingCollection<string> _events = new BlockingCollection<string>();

        private BDSpeechTrans New()
        {
            return new BDSpeechTrans((type, data) => _events.Add(type.ToString()), (type, speech) => _events.Add(type + ":" + speech));
        }

        private BDSpeechTrans Start(FakeSpeechService service)
        {
            SpeechTranscriberSettings.SpeechServiceUrl = service.Url;
            SpeechTranscriberSettings.SpeechAppKey = "key-from-settings";
            BDSpeechTrans trans = New();
            Task<string> accept = Task.Run(() => service.Accept());
            trans.StartWork();
            Assert.StartsWith("GET /realtime_asr?sn=", accept.Result);
            return trans;
        }

        private string Next()
        {
            Assert.True(_events.TryTake(out string next, 5000), "no callback");
            return next;
        }

        [Fact]
        public void AudioGoesOutAndPartialAndFinalRepliesComeBackInOrderThenFinish()
        {
            using (var service = new FakeSpeechService())
            {
                BDSpeechTrans trans = Start(service);
                JObject start = JObject.Parse(service.ReadText());
                Assert.Equal("START", (string)start["type"]);
                Assert.Equal("key-from-settings", (string)start["data"]["appkey"]);
                Assert.Equal(16000, (int)start["data"]["sample"]);

                trans.SendData(new byte[] { 1, 2, 3, 4, 5 }, 4);
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, service.ReadFrame(out int opcode));
                Assert.Equal(2, opcode);

                service.SendText("{\"err_no\":0,\"type\":\"MID_TEXT\",\"result\":\"今天\"}");
                service.SendText("{\"err_no\":0,\"type\":\"HEARTBEAT\"}");
                service.SendText("{\"err_no\":0,\"type\":\"FIN_TEXT\",\"result\":\"今天天气好。\"}");
                Assert.Equal("SentenceTempResult:今天", Next());
                Assert.Equal("SentenceEnd:今天天气好。", Next());

                trans.SendData("{\"type\": \"FINISH\"}");
                Assert.Equal("{\"type\": \"FINISH\"}", service.ReadText());
                // The service closes after the end frame: no loss is reported.
                service.SendClose();
                Assert.False(_events.TryTake(out string more, 1000), more);
                Assert.False(trans.IsWorking);
            }
        }

        [Fact]
        public void ErrorRepliesClearThePartialOrAskForARestart()
        {
            using (var service = new FakeSpeechService())
            {
                BDSpeechTrans trans = Start(service);
                service.ReadText();
                service.SendText("{\"err_no\":-3005,\"err_msg\":\"no speech\",\"type\":\"FIN_TEXT\"}");
                Assert.Equal("SentenceStart:", Next());
                service.SendText("{\"err_no\":-3004,\"err_msg\":\"auth failed\",\"type\":\"FIN_TEXT\"}");
                Assert.Equal("TransError", Next());
                Assert.False(trans.IsWorking);
                trans.StopWork();
            }
        }

        [Fact]
        public void ALostConnectionIsFatalAndAFailedStartIsReported()
        {
            string url;
            using (var service = new FakeSpeechService())
            {
                BDSpeechTrans trans = Start(service);
                service.ReadText();
                url = service.Url;
            }
            Assert.Equal("FatalError", Next());

            SpeechTranscriberSettings.SpeechServiceUrl = url;
            New().StartWork();
            Assert.Equal("StartWorkFailed", Next());
        }
    }
}
