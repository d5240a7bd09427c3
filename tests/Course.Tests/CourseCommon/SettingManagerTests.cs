using System;
using System.IO;
using CourseCommon.Utils;
using Xunit;

namespace Course.Tests.CourseCommon
{
    /// <summary>Changes Global, so it runs apart from other tests that read it.</summary>
    [Collection("CourseCommon.Global")]
    public class SettingManagerTests
    {
        private static string ShippedSettingFile()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Course.sln"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "015_CourseCommon", "config", "udpcs_setting.xml");
        }

        [Fact]
        public void Initialize_LoadsTheSettingsFile_AndRefusesABadOrMissingOne()
        {
            string oldFile = SettingManager.SettingFile, oldHost = Global.API_HOST, oldMini = Global.MINISERVER_HOST;
            string temp = Path.GetTempFileName();
            try
            {
                File.WriteAllText(temp, File.ReadAllText(ShippedSettingFile())
                    .Replace("http://127.0.0.1/<", "http://localhost:8080/<").Replace(":40080/", ":40081/"));
                SettingManager.SettingFile = temp;
                Assert.True(SettingManager.Initialize(true));
                Assert.Equal("http://localhost:8080/", Global.API_HOST);
                Assert.Equal("http://127.0.0.1:40081/getopcmd?type=3", Global.API_GET_ACTION_TRAY);
                Assert.Equal("http://127.0.0.1:40081/sendopcmd?type=4&info=", Global.API_SEND2TOOLBAR_ACTION);
                Assert.Equal(AppDomain.CurrentDomain.BaseDirectory + "soltalio.exe", Global.ANUPD_PATH);

                File.WriteAllText(temp, "<setting><api_host>http://localhost:8081/</api_host>");
                Assert.False(SettingManager.Initialize(true));
                Assert.Equal("http://localhost:8080/", Global.API_HOST);

                SettingManager.SettingFile = temp + ".missing";
                Assert.False(SettingManager.Initialize(true));
                Assert.Equal("http://localhost:8080/", Global.API_HOST);
            }
            finally
            {
                File.Delete(temp);
                SettingManager.SettingFile = oldFile;
                Global.API_HOST = oldHost;
                Global.MINISERVER_HOST = oldMini;
            }
        }
    }
}
