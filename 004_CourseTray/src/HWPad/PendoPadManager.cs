/*
 * Tracks handwriting pads per MAC address. The constructor creates the pad object, subscribes to
 * its pen-data, answer-result and connection events, and then calls its Init. Connection events
 * create a PendoPadDataModule for a new MAC or flip the online flag of a known one. Pen samples
 * are passed only to MACs already in the table. Answer results reach a handler with an empty body.
 */
using System.Collections.Generic;
using CourseTray.HWPad.Entity;
using CourseTray.Utils;

namespace CourseTray.HWPad
{
    /// <summary>
    /// Pendo手写板管理
    /// </summary>
    internal partial class PendoPadManager : PostAnswerBase, IPadManager, IHWBase
    {
        #region Property
        /// <summary>
        /// 判断是不是正在答题，答题过程不用马上stop
        /// </summary>
        public bool m_IsAnsweringQuestion { get; set; }



        /// <summary>
        /// 手写板功能接口
        /// </summary>
        public IHandWritingPad m_handWritingPad { get; set; }

        /// <summary>
        /// 返回设备信息数据
        /// </summary>
        public Dictionary<string, DataModuleBase> m_dictDeviceModule { get; set; }
        #endregion

        #region 构造函数
        public PendoPadManager()
        {
            m_dictDeviceModule = new Dictionary<string, DataModuleBase>();
            // The handlers are attached before Init is called, so any event the pad raises from
            // then on reaches this manager.
            m_handWritingPad = new PendoPad();
            m_handWritingPad.OnPenData += OnDevicePenData;
            m_handWritingPad.OnAnswerResult += OnDeviceAnswerResult;
            m_handWritingPad.OnConnectStatus += OnDeviceConnectStatus;
            m_handWritingPad.Init();
        }
        #endregion


        #region Private function 
        /// <summary>
        /// Samples from a MAC that has never reported Connect are dropped. The pressure argument is
        /// not passed on, so only x, y and pen status reach the data module.
        /// </summary>
        private void OnDevicePenData(string deviceMac, int x, int y, int preasure, PenStatusEnum penStatus)
        {
            if (m_dictDeviceModule.ContainsKey(deviceMac))
            {
                m_dictDeviceModule[deviceMac].AddPenData(x, y, penStatus);
            }
        }
        /// <summary>
        /// Any status other than Connect counts as going offline. On Connect, the first report for
        /// a MAC creates its module, and a later reconnect only sets it online again, so a module
        /// is kept for the manager's lifetime. A Disconnect for an unknown MAC is ignored.
        /// </summary>
        private void OnDeviceConnectStatus(string deviceMac, ConnectStatus status)
        {
            if (status == ConnectStatus.Connect)
            {
                if (!m_dictDeviceModule.ContainsKey(deviceMac))
                {
                    m_dictDeviceModule.Add(deviceMac, new PendoPadDataModule(deviceMac));
                }
                else
                {
                    m_dictDeviceModule[deviceMac].SetIsOnline(true);
                }
            }
            else
            {
                if (m_dictDeviceModule.ContainsKey(deviceMac))
                {
                    m_dictDeviceModule[deviceMac].SetIsOnline(false);
                }
            }
        }
        private void OnDeviceAnswerResult(string deviceMac, List<KeyPressType> keyType)
        {
        }

        #endregion
    }
}
