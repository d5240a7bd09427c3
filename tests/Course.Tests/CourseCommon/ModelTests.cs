using System;
using System.IO;
using CourseCommon;
using CourseCommon.Utils;
using Xunit;

namespace Course.Tests.CourseCommon
{
    public class ToolBarConfigTests
    {
        [Fact]
        public void TrayWrittenConfig_IsReadBackByTheToolbar()
        {
            string baseDir = Path.Combine(Path.GetTempPath(), "cc-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            try
            {
                // The tray: path = base + "config" + '\\', then SerializerToFile(config, path, "toolbar_config.xml").
                XmlHelper.SerializerToFile(new ToolBarConfig { TeacherID = "1001" }, baseDir + "config" + '\\', "toolbar_config.xml");
                // The toolbar: DeserializeFromFile<ToolBarConfig>(base + @"config\toolbar_config.xml").
                var config = XmlHelper.DeserializeFromFile<ToolBarConfig>(baseDir + @"config\toolbar_config.xml");
                Assert.Equal("1001", config.TeacherID);
                Assert.Null(XmlHelper.DeserializeFromFile<ToolBarConfig>(baseDir + @"config\missing.xml"));
            }
            finally
            {
                if (Directory.Exists(baseDir)) Directory.Delete(baseDir, true);
            }
        }
    }
}
