using System.Collections.Generic;
using CourseCommon;
using CourseCommon.Utils;
using Xunit;

namespace Course.Tests.CourseCommon
{
    public class AnBrowserNativeTests
    {
        private class RecordingManager : IMiniServerCommManager
        {
            public readonly List<string> Sent = new List<string>();

            public void sendAction(int cmd_id, string content, int type)
            {
                Sent.Add(cmd_id + "|" + content + "|" + type);
            }
        }

        [Fact]
        public void SendMiniserverMsg_ForwardsThePulledActionToTheBrowser()
        {
            // The tray's cmd 52: the action it pulled goes on to the browser unchanged.
            var manager = new RecordingManager();
            AnBrowserNative.SendMiniserverMsg(manager, "{\"cmd_id\":52,\"source\":1,\"content\":{\"url\":\"http://x/a b\"}}");
            Assert.Equal(new[] { "52|{\"url\":\"http://x/a b\"}|" + (int)NetContent.ContentType.TYPE_ANBROWSER }, manager.Sent);
        }

        [Fact]
        public void ShowHideSwitch_WithNoBrowserRunning_AreNotTakenAndSendNothing()
        {
            var manager = new RecordingManager();
            Assert.False(AnBrowserNative.ShowBrowser(manager));
            Assert.False(AnBrowserNative.HideBrowser(manager));
            Assert.False(AnBrowserNative.SwitchBrowser(manager));
            Assert.Empty(manager.Sent);
        }
    }
}
