using System.Collections.Generic;
using CourseTray.HWPad.Entity;

namespace CourseTray.HWPad
{
    /// <summary>
    /// 触控科技手写板管理: drives RobotpenPad through the pad answer flow, and queues the keys a
    /// pad sends as that student's answer.
    /// </summary>
    internal class RobotpenPadManager : PendoPadManager
    {
        public RobotpenPadManager() : base(new RobotpenPad())
        {
            m_handWritingPad.OnAnswerResult += OnDeviceKeyAnswer;
        }

        /// <summary>
        /// A null key list is the pad's submit of its handwriting; any other list is its answer.
        /// </summary>
        private void OnDeviceKeyAnswer(string deviceMac, List<KeyPressType> keyType)
        {
            var content = m_padAnswerContent;
            if (content == null)
            {
                return;
            }
            if (keyType == null)
            {
                DataModuleBase module;
                if (content.QuestionType == TopicType.Subjective && m_dictDeviceModule.TryGetValue(deviceMac, out module))
                {
                    SubmitHandwriting(module);
                }
                return;
            }
            AddAnswer(deviceMac, GetAnswer(keyType), content);
        }

        /// <summary>
        /// The letters of keys A-F in order, "T" or "F" for the true and false keys; other keys
        /// give nothing.
        /// </summary>
        private static string GetAnswer(List<KeyPressType> keys)
        {
            var answer = new List<char>();
            foreach (var key in keys)
            {
                if (key == KeyPressType.TRUE)
                {
                    answer.Add('T');
                }
                else if (key == KeyPressType.FALSE)
                {
                    answer.Add('F');
                }
                else if (key >= KeyPressType.A && key <= KeyPressType.F)
                {
                    answer.Add(key.ToString()[0]);
                }
            }
            answer.Sort();
            return new string(answer.ToArray());
        }
    }
}
