using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CourseTray.HWPad.Entity;
using CourseTray.Utils;

namespace CourseTray.HWPad
{
    /// <summary>
    /// Runs the class's hand-writing pads for the tray: picks the manager for the kind of pad the
    /// class's devices are, keeps its whitelist, connects it on the network card the teacher chose,
    /// and passes the tray's answer commands on. The local service hears the pads' state.
    /// </summary>
    class HWPadManager
    {
        private readonly object m_lock = new object();
        private IPadManager m_padManager;
        private HWPadType m_padType;
        private List<HWDeviceInfo> m_whiteList = new List<HWDeviceInfo>();
        private string m_strDomain;
        private StartAnswerCmdContent m_answerCmd;

        /// <summary>
        /// Loads the class's pads on a worker thread. isUpdate refreshes a running class: students
        /// whose pad left the class lose their seat.
        /// </summary>
        public void StartClass(string classId, string domain, bool isUpdate)
        {
            m_strDomain = domain;
            var thread = new Thread(() =>
            {
                lock (m_lock)
                {
                    LoadClass(classId, isUpdate);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void LoadClass(string classId, bool isUpdate)
        {
            var devices = HWUtils.GetStudentDeviceList(classId);
            if (devices == null || devices.Count == 0)
            {
                HWUtils.DebugLog("HWPadManager: class " + classId + " has no pads");
                return;
            }
            var whiteList = devices.Select(d => new HWDeviceInfo { DeviceMac = d.deviceMac, UserId = d.userId, ClassId = classId }).ToList();
            if (isUpdate)
            {
                foreach (var gone in m_whiteList.Where(o => !whiteList.Any(n => n.UserId == o.UserId)))
                {
                    HWUtils.RemoveStudentSPS(classId, gone.UserId);
                }
            }
            m_whiteList = whiteList;

            var padType = (HWPadType)devices[0].deviceType;
            if (m_padManager == null || m_padType != padType)
            {
                StopPadManager();
                m_padType = padType;
                m_padManager = padType == HWPadType.PenDo ? (IPadManager)new PendoPadManager() : new RobotpenPadManager();
                m_padManager.m_handWritingPad.OnConnectStatus += OnConnectStatus;
                HWUtils.DebugLog("HWPadManager: " + padType + " pads, start:" + m_padManager.Start());
            }
            m_padManager.SetWhiteList(whiteList);
            m_padManager.StartConnect(GetConnectIP());
        }

        /// <summary>
        /// The IP of the card chosen last time, else of the card of highest weight.
        /// </summary>
        private static string GetConnectIP()
        {
            var cards = HWUtils.GetNetCardInfoList();
            if (cards.Count == 0)
            {
                return "";
            }
            string lastMac = HWUtils.GetLastSelectMac();
            var card = cards.FirstOrDefault(c => c.Mac == lastMac) ?? cards.OrderByDescending(c =>
            {
                int weight;
                int.TryParse(c.Weight, out weight);
                return weight;
            }).First();
            return card.IP;
        }

        /// <summary>
        /// A class pad that connects is reported, and gets the question running.
        /// </summary>
        private void OnConnectStatus(string deviceMac, ConnectStatus status)
        {
            var device = m_whiteList.FirstOrDefault(d => string.Equals(d.DeviceMac, deviceMac, System.StringComparison.OrdinalIgnoreCase));
            if (device == null || status != ConnectStatus.Connect)
            {
                return;
            }
            HWUtils.UpdateHWDeviceConnection(0, device);
            var manager = m_padManager;
            if (manager != null && manager.m_IsAnsweringQuestion && m_answerCmd != null)
            {
                manager.StartAnswer(m_answerCmd, m_strDomain, true);
            }
        }

        public void StopClass()
        {
            lock (m_lock)
            {
                StopPadManager();
                m_whiteList = new List<HWDeviceInfo>();
            }
        }

        private void StopPadManager()
        {
            if (m_padManager == null)
            {
                return;
            }
            m_padManager.EndAnswer();
            m_padManager.Stop();
            m_padManager = null;
            HWUtils.UpdateHWDeviceConnection(2, null);
        }

        public void StartAnswer(StartAnswerCmdContent cmdContent)
        {
            lock (m_lock)
            {
                m_answerCmd = cmdContent;
                if (m_padManager != null)
                {
                    HWUtils.UpdateSentStatus(2);
                    m_padManager.StartAnswer(cmdContent, m_strDomain);
                }
            }
        }

        /// <summary>
        /// Stops the question; isEnd also ends it on the pads.
        /// </summary>
        public void StopAnswer(bool isEnd)
        {
            lock (m_lock)
            {
                if (m_padManager != null)
                {
                    m_padManager.StopAnswer();
                    if (isEnd)
                    {
                        m_padManager.EndAnswer();
                    }
                }
                if (isEnd)
                {
                    m_answerCmd = null;
                }
            }
        }

        public void NotifyNetworkChanged(string ip)
        {
            lock (m_lock)
            {
                m_padManager?.StartConnect(ip);
            }
        }
    }
}
