using System;
using System.IO;
using CourseCommon;
using CourseCommon.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Course.Tests.CourseCommon
{
    public class MSActionTests
    {
        [Fact]
        public void PulledActionJson_ReadsBackWithItsContentObject()
        {
            // As the tray reads what it pulled from the message service.
            var action = JsonConvert.DeserializeObject<MSAction>("{\"cmd_id\":1,\"source\":3,\"content\":{\"class_id\":\"42\",\"users\":[1,2]}}");
            Assert.Equal(1, action.cmd_id);
            Assert.Equal(3, action.source);
            Assert.Equal("42", (string)action.content["class_id"]);
            Assert.Equal(2, ((JArray)action.content["users"]).Count);
        }

        [Fact]
        public void Constructor_EmptyContentIsAnEmptyObject_AndBadContentDoesNotThrow()
        {
            var empty = new MSAction(79, (int)MSAction.Source.SRC_CLIENT, "");
            Assert.Empty(empty.content);
            Assert.Equal("{\"cmd_id\":79,\"source\":0,\"content\":{}}", JsonConvert.SerializeObject(empty));
            Assert.Null(new MSAction(5, 0, "not json").content);
            Assert.Null(new MSAction(5, 0, "[1,2]").content);
        }
    }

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
