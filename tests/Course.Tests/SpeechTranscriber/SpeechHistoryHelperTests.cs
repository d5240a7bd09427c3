using System;
using System.IO;
using SpeechTranscriber.Common.Utils;
using Xunit;

namespace Course.Tests.SpeechTranscriber
{
    public class SpeechHistoryHelperTests
    {
        [Fact]
        public void FinalSentencesAreAppendedAndReadBackAtTheNextStart()
        {
            string publishId = "test-" + Guid.NewGuid().ToString("N");
            using (var helper = new SpeechHistoryHelper(publishId))
            {
                helper.WriteToFile("第一句。");
                helper.WriteToFile("第二句。\n");
            }
            using (var helper = new SpeechHistoryHelper(publishId))
            {
                Assert.Equal("第一句。第二句。\n", helper.GetSpeechHistory());
            }
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + @"temp\speech\" + publishId);
            // Without a publish id nothing is kept.
            using (var helper = new SpeechHistoryHelper(null))
            {
                helper.WriteToFile("丢弃");
                Assert.Equal("", helper.GetSpeechHistory());
            }
        }
    }
}
