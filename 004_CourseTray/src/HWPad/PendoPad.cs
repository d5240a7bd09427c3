using System.Collections.Generic;
using CourseTray.HWPad.Entity;

namespace CourseTray.HWPad
{
    /// <summary>
    /// Pendo手写板接口. No Pendo SDK ships with the tray, so this pad finds no device: it says so
    /// in its log, starts nothing and raises no event.
    /// </summary>
    internal class PendoPad : IHandWritingPad, IHWBase
    {
#pragma warning disable CS0067 // no Pendo device reports here
        public event OnConnectStatusEventHandler OnConnectStatus;
        public event OnAnswerResultEventHandler OnAnswerResult;
        public event OnPenDataEventHandler OnPenData;
#pragma warning restore CS0067

        public void Init()
        {
            HWUtils.DebugLog("PendoPad: no Pendo device driver, no pad can connect");
        }

        public bool Start()
        {
            HWUtils.DebugLog("PendoPad: Start, no Pendo device");
            return false;
        }

        public bool StartConnect(string ip = "")
        {
            return false;
        }

        public void SetWhiteList(List<HWDeviceInfo> infoList)
        {
        }

        public bool StartAnswer(TopicType type, string mac = "")
        {
            return false;
        }

        public void StopAnswer(string mac = "")
        {
        }

        public void EndAnswer(string mac = "")
        {
        }

        public void Stop()
        {
        }
    }
}
