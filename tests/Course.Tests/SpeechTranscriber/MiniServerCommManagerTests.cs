using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var http = new HttpListener();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            http.Prefixes.Add(prefix);
            http.Start();
            try
            {
                SpeechTranscriberSettings.MiniServerUrl = prefix;
                var completed = new TaskCompletionSource<SendActionCompletedEventArgs>();
                var manager = new MiniServerCommManager();
                manager.OnSendActionCompleted += (sender, e) => completed.TrySetResult(e);

                manager.sendAction(79, "", 4);

                Task<HttpListenerContext> request = http.GetContextAsync();
                Assert.True(request.Wait(5000));
                HttpListenerContext context = request.Result;
                Assert.Equal("/sendopcmd", context.Request.Url.AbsolutePath);
                Assert.Equal("4", context.Request.QueryString["type"]);
                Assert.Equal("{\"cmd_id\":79,\"source\":0,\"content\":{}}", context.Request.QueryString["info"]);
                byte[] body = Encoding.UTF8.GetBytes("{\"status\":1,\"msg\":\"\"}");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();

                Assert.True(completed.Task.Wait(5000));
                Assert.False(completed.Task.Result.error);
                Assert.Equal("{\"status\":1,\"msg\":\"\"}", completed.Task.Result.result);
            }
            finally
            {
                http.Close();
            }
        }
    }
}
