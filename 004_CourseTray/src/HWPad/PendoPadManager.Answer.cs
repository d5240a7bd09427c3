using System;
using System.Collections.Generic;
using System.Linq;
using CourseTray.HWPad.Entity;
using CourseTray.Utils;

namespace CourseTray.HWPad
{
    /// <summary>
    /// The answer flow of a pad manager: the whitelist of the class's pads, the question running,
    /// and the pads' answers queued for upload under the students they are bound to.
    /// </summary>
    internal partial class PendoPadManager
    {
        /// <summary>
        /// The class's pads by MAC.
        /// </summary>
        protected Dictionary<string, HWDeviceInfo> m_dictWhiteList = new Dictionary<string, HWDeviceInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The question running, null when none.
        /// </summary>
        protected PadAnswerContent m_padAnswerContent;

        private DateTime m_timeStartAnswer;

        /// <summary>
        /// For a manager that drives another kind of pad through the same flow; that manager
        /// handles the pad's key answers itself.
        /// </summary>
        protected PendoPadManager(IHandWritingPad pad)
        {
            m_dictDeviceModule = new Dictionary<string, DataModuleBase>();
            m_handWritingPad = pad;
            m_handWritingPad.OnPenData += OnDevicePenData;
            m_handWritingPad.OnConnectStatus += OnDeviceConnectStatus;
            m_handWritingPad.Init();
        }

        /// <summary>
        /// Starts the question on the pads of the students asked. isAnswering re-sends the running
        /// question (to a pad that has just connected) and keeps the strokes and the start time.
        /// </summary>
        public bool StartAnswer(StartAnswerCmdContent cmdContent, string domain, bool isAnswering = false)
        {
            m_strDomain = domain;
            m_padAnswerContent = new PadAnswerContent(cmdContent, m_dictWhiteList);
            if (!isAnswering)
            {
                m_timeStartAnswer = DateTime.Now;
                foreach (var module in m_dictDeviceModule.Values)
                {
                    (module as PendoPadDataModule)?.Reset();
                }
            }
            m_IsAnsweringQuestion = true;
            if (!m_bPostAnswer)
            {
                StartPostAnswerThread();
            }

            bool started = false;
            foreach (var device in m_padAnswerContent.AnswerDeviceList)
            {
                started |= m_handWritingPad.StartAnswer(m_padAnswerContent.QuestionType, device.DeviceMac);
            }
            return started;
        }

        public void ResetPadAnswerContentList()
        {
            m_padAnswerContent = null;
        }

        public void SetWhiteList(List<HWDeviceInfo> infoList)
        {
            m_dictWhiteList = infoList.ToDictionary(info => info.DeviceMac, StringComparer.OrdinalIgnoreCase);
            m_handWritingPad.SetWhiteList(infoList);
        }

        public bool Start()
        {
            return m_handWritingPad.Start();
        }

        public bool StartConnect(string ip = "")
        {
            return m_handWritingPad.StartConnect(ip);
        }

        /// <summary>
        /// Stops answering on one pad, or on all for an empty mac. For a subjective question each
        /// such pad's strokes become its answer image.
        /// </summary>
        public void StopAnswer(string mac = "")
        {
            m_handWritingPad.StopAnswer(mac);
            if (m_padAnswerContent != null && m_padAnswerContent.QuestionType == TopicType.Subjective)
            {
                foreach (var module in m_dictDeviceModule.Where(d => mac == "" || d.Key.Equals(mac, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    SubmitHandwriting(module.Value);
                }
            }
            if (mac == "")
            {
                m_IsAnsweringQuestion = false;
            }
        }

        /// <summary>
        /// Ends the question on the pads; ending it on all forgets the question.
        /// </summary>
        public void EndAnswer(string mac = "")
        {
            m_handWritingPad.EndAnswer(mac);
            if (mac == "")
            {
                m_IsAnsweringQuestion = false;
                ResetPadAnswerContentList();
            }
        }

        public void Stop()
        {
            StopPostAnswerThread();
            m_handWritingPad.Stop();
        }

        /// <summary>
        /// Turns a pad's strokes into its answer image, queued through OnAddToAnswerList.
        /// </summary>
        protected void SubmitHandwriting(DataModuleBase module)
        {
            module.OnAddToAnswerList -= OnAddToAnswerList;
            module.OnAddToAnswerList += OnAddToAnswerList;
            module.ProcessHandwriting(m_padAnswerContent);
        }

        private void OnAddToAnswerList(string imagePath, string mac, PadAnswerContent content)
        {
            AddAnswer(mac, imagePath, content);
        }

        /// <summary>
        /// Queues a pad's answer for upload under the student the pad is bound to, if that student
        /// was asked, and tells the local service the student has answered.
        /// </summary>
        protected void AddAnswer(string mac, string answer, PadAnswerContent content)
        {
            HWDeviceInfo device;
            if (content == null || !m_dictWhiteList.TryGetValue(mac, out device) || !content.AnswerDeviceList.Exists(d => d.UserId == device.UserId))
            {
                HWUtils.DebugLog("PendoPadManager: answer of pad " + mac + " dropped, no question for it");
                return;
            }
            AddPostAnswer(new HWAnswer
            {
                Userid = device.UserId,
                Answer = answer,
                Timelength = (DateTime.Now - m_timeStartAnswer).TotalMilliseconds.ToString(),
                Type = content.QuestionType,
                QtiContent = content.QtiContent,
                CommandId = content.CommandId
            });
            HWUtils.UpdateSentStatus(1, new List<UserStatusInfo> { new UserStatusInfo { user_id = device.UserId, command_id = content.CommandId } });
        }
    }
}
