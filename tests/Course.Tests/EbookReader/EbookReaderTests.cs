using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ebook.Client.Util;
using Ebook.Infrastructure.Player.Entity;
using Ebook.Player.Service;
using Ebook.Utils;
using NAudio.Utils;
using NAudio.Wave;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Course.Tests.EbookReader
{
    public class EbookReaderTests
    {
        [Fact]
        public void LaunchArgumentIsParsedAsTheTrayWritesIt()
        {
            var domain = HttpHelper.Domain;
            try
            {
                // The tray passes action.content.ToString().Replace("\"", "%"): indented JSON, split at its spaces.
                var content = new JObject
                {
                    ["guid"] = "g-1",
                    ["current_pageno"] = 7,
                    ["resource_id"] = "tb_a b",
                    ["domain"] = "http://127.0.0.1:9/",
                    ["is_syning"] = 1,
                };
                var pieces = Regex.Split(content.ToString().Replace("\"", "%"), "\\s+").Where(p => p.Length > 0);
                Assert.True(StartupArgs.Load(new[] { "Ebook.Client.exe" }.Concat(pieces).ToArray()));
                Assert.Equal("g-1", GlobalParams.Instance.Guid);
                Assert.Equal(7, GlobalParams.Instance.CurrentPageno);
                Assert.Equal("tb_a b", GlobalParams.Instance.ResourceId);
                Assert.Equal("http://127.0.0.1:9/", HttpHelper.Domain);
                Assert.True(GlobalParams.Instance.IsSyningEbook);

                Assert.False(StartupArgs.Load(new[] { "Ebook.Client.exe" }));
            }
            finally
            {
                HttpHelper.Domain = domain;
            }
        }

        [Fact]
        public void NAudioPlayerGivesTheClipDurationAndRejectsAnUnreadableClip()
        {
            var clip = new MemoryStream();
            using (var writer = new WaveFileWriter(new IgnoreDisposeStream(clip), new WaveFormat(8000, 16, 1)))
                writer.Write(new byte[8000], 0, 8000); // 0.5 s
            clip.Position = 0;
            using (var player = new NAudioPlayer(clip, "wav"))
            {
                Assert.Equal(TimeSpan.FromMilliseconds(500), player.TotalDuration);
                Assert.Equal(NAudioPlayer.PlayBackState.Stopped, player.State);
            }

            Assert.Throws<EbookPlayerException>(() => new NAudioPlayer(new MemoryStream(new byte[64]), "wav"));
        }
    }
}
