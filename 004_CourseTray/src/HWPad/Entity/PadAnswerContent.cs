/*
 * Holds one answering round built from a start-answer command: the question id, content, command
 * id and a TopicType taken from the command's numeric question type. The constructor also picks
 * the devices expected to answer from the whitelist, matching the command's user list, or takes
 * the whole whitelist when no users are given. GetTopicType is the single mapping from command
 * codes to TopicType and is also exposed statically.
 */
using CourseTray.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CourseTray.HWPad.Entity
{
    /// <summary>
    /// 设备应答数据
    /// </summary>
    public class PadAnswerContent
    {
        /// <summary>
        /// 开始应答类型
        /// </summary>
        private int m_nOriginAnswerType { get; set; }

        /// <summary>
        /// 是否投票
        /// </summary>
        public bool IsVoteAnswerType
        {
            // Only codes 99 and 100 count as a vote; GetTopicType maps them to MultipleChoices and
            // SingleChoice.
            get { return (m_nOriginAnswerType == 99 || m_nOriginAnswerType == 100); }
        }

        /// <summary>
        /// 范围类型（选择，判断，主观题）
        /// </summary>
        public TopicType QuestionType { get; set; }

        /// <summary>
        /// 范围ID
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 题目内容
        /// </summary>
        public JObject QtiContent { get; set; }

        public Int64 CommandId { get; set; }

        public List<HWDeviceInfo> AnswerDeviceList { get; set; }

        public PadAnswerContent(StartAnswerCmdContent cmdContent, Dictionary<string, HWDeviceInfo> whiteList)
        {
            m_nOriginAnswerType = cmdContent.question_type;
            QuestionId = cmdContent.qti_id;
            QuestionType = GetTopicType(cmdContent.question_type);
            QtiContent = cmdContent.contents;
            CommandId = cmdContent.id;
            AnswerDeviceList = new List<HWDeviceInfo>();
            // A null or empty user list means everyone on the whitelist answers, in the
            // whitelist's order.
            if (cmdContent.users == null || cmdContent.users.Count == 0)
            {
                foreach (KeyValuePair<string, HWDeviceInfo> item in whiteList)
                {
                    AnswerDeviceList.Add(item.Value);
                }
            }
            else
            {
                // Each user adds the first whitelist entry whose UserId equals the user's string
                // form. Users with no entry are skipped, and a repeated user adds the device
                // again. With users [u2, u9] and a whitelist holding u1 and u2, the list is just
                // u2's device.
                foreach (var user in cmdContent.users)
                {
                    foreach (KeyValuePair<string, HWDeviceInfo> item in whiteList)
                    {
                        if (item.Value.UserId == user.ToString())
                        {
                            AnswerDeviceList.Add(item.Value);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据应答类型得到题目类型（1：判断，2/100：单选，3/6/99：多选，7/8/27-32：主观题，98：抢答器）
        /// </summary>
        public static TopicType GetTopicType(int answerType)
        {
            // Any code not listed stays None, e.g. 5 gives None, 29 gives Subjective and 100 gives
            // SingleChoice.
            TopicType result = TopicType.None;
            switch (answerType)
            {
                case 1:
                    result = TopicType.TrueOrFalse;
                    break;
                case 2:
                case 100:
                    result = TopicType.SingleChoice;
                    break;
                case 3:
                case 6:
                case 99:
                    result = TopicType.MultipleChoices;
                    break;
                case 7:
                case 8:
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                    result = TopicType.Subjective;
                    break;
                case 98:
                    result = TopicType.Responder;
                    break;
                default:
                    break;
            }
            return result;
        }

    }
}
