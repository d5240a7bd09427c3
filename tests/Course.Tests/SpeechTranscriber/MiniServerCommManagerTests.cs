using System.Net;
using System.Threading.Tasks;
using SpeechTranscriber;
using Xunit;

namespace Course.Tests.SpeechTranscriber
{
    public class MiniServerCommManagerTests
    {
        [Fact]
        public void AFatalErrorAsksTheToolbarToRestartTheProgram()
        {
            using (var service = new LoopbackHttpServer(url => "{\"status\":1,\"msg\":\"\"}"))
            {
                SpeechTranscriberSettings.MiniServerUrl = service.Prefix;
                var completed = new TaskCompletionSource<SendActionCompletedEventArgs>();
                var manager = new MiniServerCommManager();
                manager.OnSendActionCompleted += (sender, e) => completed.TrySetResult(e);

                manager.sendAction(79, "", 4);

                HttpListenerRequest request = service.Next().Request;
                Assert.Equal("/sendopcmd", request.Url.AbsolutePath);
                Assert.Equal("4", request.QueryString["type"]);
                Assert.Equal("{\"cmd_id\":79,\"source\":0,\"content\":{}}", request.QueryString["info"]);

                Assert.True(completed.Task.Wait(5000));
                Assert.False(completed.Task.Result.error);
                Assert.Equal("{\"status\":1,\"msg\":\"\"}", completed.Task.Result.result);
            }
        }
    }
}
