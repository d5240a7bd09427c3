using System.Collections.Generic;
using ixvitix;
using Xunit;

namespace Course.Tests.Ixvitix
{
    public class IxvitixTests
    {
        [Fact]
        public void ArgumentsPickTheJob()
        {
            // The tray's start: --fix alone selects the silent fix, not the fixes run after the window.
            var fix = new TCommond(new[] { "--fix" });
            Assert.True(fix.Contain("fix"));
            Assert.False(fix.Contain("fix-client"));

            // The elevated restart keeps its arguments and adds --uac.
            var uac = new TCommond(new[] { "--uac", "--fix-client" });
            Assert.True(uac.Contain("uac"));
            Assert.True(uac.Contain("fix-client"));
            Assert.False(uac.Contain("fix"));
            Assert.Equal("--uac --fix-client ", uac.CommondString);

            var valued = new TCommond(new[] { "--userid=42" });
            Assert.Equal("42", valued.Get("userid"));
            Assert.Equal(string.Empty, valued.Get("hide"));
        }

        private class Listener : IMessageListener
        {
            public readonly List<object> Received = new List<object>();
            public void HandleMessage(object message, object messageParameter) => Received.Add(messageParameter);
        }

        [Fact]
        public void NotificationCenterKeepsMulticastListenersAndReplacesSingle()
        {
            var a = new Listener();
            var b = new Listener();
            NotificationCenter.RegisterListener("multi", a, true);
            NotificationCenter.RegisterListener("multi", b, true);
            NotificationCenter.NotifyListener("multi", 1);
            Assert.Single(a.Received);
            Assert.Single(b.Received);

            NotificationCenter.RemoveListener(a);
            NotificationCenter.NotifyListener("multi", 2);
            Assert.Single(a.Received);
            Assert.Equal(2, b.Received.Count);

            var c = new Listener();
            NotificationCenter.RegisterListener("single", a);
            NotificationCenter.RegisterListener("single", c);
            NotificationCenter.NotifyListener("single", 3);
            Assert.Single(a.Received);
            Assert.Single(c.Received);
        }
    }
}
