using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using soltalio;
using soltalio.Entity;
using soltalio.Properties;
using Xunit;

namespace Course.Tests.Soltalio
{
    public class SoltalioTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "soltalio-" + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly LoopbackHttpServer _server;

        public SoltalioTests()
        {
            _server = new LoopbackHttpServer(url => _files.TryGetValue(url.TrimStart('/'), out var body) ? (object)body : HttpStatusCode.NotFound);
            Settings.Default["UpdateServer"] = _server.Prefix.TrimEnd('/');
            Settings.Default["ServerXmlLink"] = _server.Prefix + "version.xml";
            Settings.Default["TargetPath"] = Path.Combine(_dir, "app");
            Settings.Default["DownloadPath"] = Path.Combine(_dir, "dl");
            Settings.Default["BackupPath"] = Path.Combine(_dir, "bak");
            Directory.CreateDirectory(Path.Combine(_dir, "app"));
        }

        public void Dispose()
        {
            _server.Dispose();
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        private static string Md5(string text) =>
            BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");

        /// <summary>Serves the manifest; each file is (name, md5 text, served text).</summary>
        private void Publish(params (string name, string md5Of, string served)[] files)
        {
            var xml = new StringBuilder("<root ignore_files=\"\" ignore_dirs=\"\" version_files=\"{update_server}/files\"><files>");
            foreach (var (name, md5Of, served) in files)
            {
                xml.Append($"<file name=\"{name}\" bytes=\"{served.Length}\" ext=\"\" md5=\"{Md5(md5Of)}\" version=\"2.0\" url=\"{{version_files}}/{name}\" path=\"{{instance}}/{name}\"/>");
                _files["files/" + name] = Encoding.UTF8.GetBytes(served);
            }
            _files["version.xml"] = Encoding.UTF8.GetBytes(xml.Append("</files></root>").ToString());
        }

        private string App(string name) => Path.Combine(_dir, "app", name);

        [Fact]
        public void ChecksDownloadsVerifiesAndInstallsChangedFiles()
        {
            File.WriteAllText(App("changed.dll"), "old");
            File.WriteAllText(App("same.dll"), "same");
            // A download left from an earlier run of a file that is now up to date is not installed.
            Directory.CreateDirectory(Path.Combine(_dir, "dl"));
            File.WriteAllText(Path.Combine(_dir, "dl", "same.dll"), "stale");
            Publish(("changed.dll", "new", "new"), ("same.dll", "same", "same"), ("broken.dll", "good", "corrupt"));
            var manager = new UpdateManager();

            Assert.True(manager.Check());
            var setting = manager.VersionSetting;
            Assert.Equal(UpdateStatus.NeedUpdate, setting.UpdateStatus);
            Assert.Equal(new[] { "changed.dll", "broken.dll" }, setting.FileItems.Where(item => item.NeedDownload).Select(item => item.Name));

            // The download step of VersionSetting.Download, per file; a corrupt file fails its MD5 check.
            foreach (var item in setting.FileItems.Where(item => item.NeedDownload))
                Assert.True(item.Download(null));
            var items = setting.FileItems.ToDictionary(item => item.Name);
            Assert.True(items["changed.dll"].NeedInstall);
            Assert.False(items["broken.dll"].Downloaded);
            Assert.False(items["broken.dll"].NeedInstall);

            // The install step of VersionSetting.Install: backed up, replaced, download removed.
            foreach (var item in setting.FileItems.Where(item => item.NeedInstall))
                Assert.True(item.Install(null));
            Assert.Equal("new", File.ReadAllText(App("changed.dll")));
            Assert.Equal("same", File.ReadAllText(App("same.dll")));
            Assert.Equal("old", File.ReadAllText(Path.Combine(_dir, "bak", "changed.dll")));
            Assert.False(File.Exists(Path.Combine(_dir, "dl", "changed.dll")));
            Assert.False(File.Exists(App("broken.dll")));
        }

        [Fact]
        public void ChangedUpdaterTakesTheSelfUpdatePath()
        {
            Publish(("soltalio.exe", "new updater", "tampered"), ("other.dll", "x", "x"));
            var manager = new UpdateManager();
            var extend = Path.Combine(_dir, "extend.exe");

            Assert.True(manager.Check());
            Assert.Equal(UpdateStatus.UpdateSelf, manager.VersionSetting.UpdateStatus);
            Assert.Empty(manager.VersionSetting.FileItems);
            Assert.False(manager.CreateExtend(null, extend));

            Publish(("soltalio.exe", "new updater", "new updater"));
            Assert.True(manager.Check());
            Assert.True(manager.CreateExtend(null, extend));
            Assert.Equal("new updater", File.ReadAllText(extend));
            Assert.False(File.Exists(Path.Combine(_dir, "dl", "soltalio.exe")));
        }

        [Fact]
        public void NoUpdateAndUnreachableServer()
        {
            File.WriteAllText(App("same.dll"), "same");
            Publish(("same.dll", "same", "same"));
            var manager = new UpdateManager();
            Assert.True(manager.Check());
            Assert.Equal(UpdateStatus.None, manager.VersionSetting.UpdateStatus);

            _server.Dispose();
            Assert.False(manager.Check());
        }
    }
}
