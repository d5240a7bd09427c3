/*
 * Adapts the PPWrite native wrapper to the IHandWritingPad events. Init must run first, because it
 * creates the wrapper and the timer that every other member uses. StartConnect stores an IP and
 * starts a 2-second timer whose Elapsed handler calls configNet on port 6001 again and again until
 * StopConfigNet or Stop halts it. Native callbacks are turned into OnConnectStatus on MAC
 * discovery or disconnect, OnAnswerResult with decoded key lists, and OnPenData for raw samples.
 * The m_bStopRecvPenData flag decides whether raw pen samples get through: StartAnswer clears it
 * only for subjective questions, and EndAnswer and Stop set it again.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using CourseTray.HWPad.Entity;
using log4net;
using ppwrite_dll_wrapper;

namespace CourseTray.HWPad
{
    /// <summary>
    /// 触控科技手写板接口
    /// </summary>
    class RobotpenPad : IHandWritingPad, IHWBase
    {
        #region IHandWritingPad接口
        // 连接状态（会返回所有Mac）
        public event OnConnectStatusEventHandler OnConnectStatus;
        // 答题结果
        public event OnAnswerResultEventHandler OnAnswerResult;
        // 书写笔记
        public event OnPenDataEventHandler OnPenData;
        #endregion


        #region 属性
        /// <summary>
        /// Starts true, so no pen samples are forwarded until a subjective StartAnswer clears it.
        /// </summary>
        private bool m_bStopRecvPenData = true;
        #endregion

        private PPWrite m_ppwrite { get; set; }
        private string m_strIP { get; set; }
        /// <summary>
        /// Always false here, so native smoothing is turned off in Init_Param and pen events come
        /// from the origin-data callback.
        /// </summary>
        private bool m_bOptimize = false;
        private System.Timers.Timer m_timerConfigNet;

        public RobotpenPad()
        {
        }

        /// <summary>
        /// The constructor does nothing, so calling Start, Stop, StartConnect or any answer method
        /// before Init fails with a null reference on m_ppwrite or the timer.
        /// </summary>
        public void Init()
        {
            Init_Param para = new Init_Param();
            para.optimize = m_bOptimize;
            this.m_ppwrite = new PPWrite();
            this.m_ppwrite.init(ref para, true);
            this.m_ppwrite.deviceMacEvt_ += OnDeviceMacEvt;
            this.m_ppwrite.deviceNameEvt_ += OnDeviceNameEvt;
            this.m_ppwrite.deviceNameResult_ += OnDeviceNameResult;
            this.m_ppwrite.deviceDisconnectEvt_ += OnDeviceDisconnectEvt;
            this.m_ppwrite.deviceOriginDataEvt_ += OnDeviceOriginDataEvt;
            this.m_ppwrite.deviceOptimizeDataEvt_ += OnDeviceOptimizeDataEvt;
            this.m_ppwrite.deviceKeyPressEvt_ += OnDeviceKeyPressEvt;
            this.m_ppwrite.deviceAnswerResultEvt_ += OnDeviceAnswerResultEvt;
            this.m_ppwrite.deviceError_ += OnDeviceError;
            // No SynchronizingObject is set and AutoReset keeps its default, so Elapsed repeats
            // every 2000 ms on a thread-pool thread.
            m_timerConfigNet = new System.Timers.Timer();
            m_timerConfigNet.Interval = 2000;
            m_timerConfigNet.Elapsed += OnTimerConfigNet;
        }

        private void OnTimerConfigNet(object sender, ElapsedEventArgs e)
        {
            // Uses whatever m_strIP was last given to StartConnect. Calling StartConnect again
            // while the timer runs switches the target IP on the next tick without restarting the
            // timer.
            this.m_ppwrite.configNet(m_strIP, 6001, false, true, "");
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        public bool Start()
        {
            DebugLogger.Debug("RobotpenPad: Start service");
            return this.m_ppwrite.start();
        }
        /// <summary>
        /// 停止服务
        /// </summary>
        public void Stop()
        {
            // Raw pen data is blocked before the native service stops, and the configuration timer
            // is halted first so no configNet call runs against a stopped service.
            m_bStopRecvPenData = true;
            StopConfigNet();
            this.m_ppwrite.stop();
            DebugLogger.Debug("RobotpenPad: Stop service");
        }
        /// <summary>
        /// 启动连接
        /// </summary>
        public bool StartConnect(string ip = "")
        {
            // Without an IP nothing is stored and the timer is not started.
            if (string.IsNullOrEmpty(ip))
            {
                return false;
            }
            m_strIP = ip;
            // The guard keeps a repeated call from restarting the timer; the method still returns
            // true.
            if (!m_timerConfigNet.Enabled)
            {
                m_timerConfigNet.Start();
                DebugLogger.Debug("RobotpenPad: Start config net");
            }
            DebugLogger.Debug("RobotpenPad: Start connect");
            return true;
        }
        /// <summary>
        /// 停止配网
        /// </summary>
        public void StopConfigNet()
        {
            m_timerConfigNet.Stop();
            DebugLogger.Debug("RobotpenPad: Stop config net");
        }
        /// <summary>
        /// 设置白名单
        /// </summary>
        /// <param name="infoList"></param>
        public void SetWhiteList(List<HWDeviceInfo> infoList)
        {
        }

        /// <summary>
        /// 开始答题
        /// </summary>
        /// <param name="type"></param>
        public bool StartAnswer(TopicType type, string mac = "")
        {
            // An empty MAC is passed on unchanged. A given MAC is upper-cased before it reaches
            // the native call.
            if (!string.IsNullOrEmpty(mac))
            {
                mac = mac.ToUpper();
            }
            if (type == TopicType.Subjective)
            {
                // Only the subjective path turns on raw pen forwarding, and it sends no payload
                // (size 0, null pointer).
                m_bStopRecvPenData = false;
                return this.m_ppwrite.sendStartAnswer(0, 0, IntPtr.Zero, mac);
            }
            else
            {
                int size = 1;
                byte[] temp = new byte[size];
                // A type with no objective id maps to 0, so the method returns false and nothing
                // is sent.
                byte topicId = GetObjectiveTopicId(type);
                if (topicId != 0)
                {
                    // For example, SingleChoice gives id 2. That single byte is copied into
                    // unmanaged memory, sent with mode 1 and size 1, and freed after the call
                    // returns.
                    temp[0] = topicId;
                    IntPtr p = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
                    System.Runtime.InteropServices.Marshal.Copy(temp, 0, p, size);
                    var success = this.m_ppwrite.sendStartAnswer(1, size, p, mac);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(p);
                    return success;
                }
                return false;
            }
        }
        byte GetObjectiveTopicId(TopicType type)
        {
            // Types not listed, including Subjective, keep the default 0, which StartAnswer reads
            // as "no objective id".
            byte id = 0;
            switch (type)
            {
                case TopicType.TrueOrFalse:
                    {
                        id = 1;
                        break;
                    }
                case TopicType.SingleChoice:
                    {
                        id = 2;
                        break;
                    }
                case TopicType.MultipleChoices:
                    {
                        id = 3;
                        break;
                    }
                case TopicType.Responder:
                    {
                        id = 4;
                        break;
                    }
            }
            return id;
        }
        /// <summary>
        /// 停止答题
        /// </summary>
        public void StopAnswer(string mac = "")
        {
            // Unlike EndAnswer, this leaves m_bStopRecvPenData as it is, so raw pen data keeps
            // flowing after a stop.
            DebugLogger.Debug("RobotpenPad::StopAnswer mac=" + mac);
            this.m_ppwrite.sendStopAnswer(mac);
        }
        /// <summary>
        /// 结束答题
        /// </summary>
        public void EndAnswer(string mac = "")
        {
            m_bStopRecvPenData = true;
            DebugLogger.Debug("RobotpenPad::EndAnswer");
            this.m_ppwrite.sendEndAnswer(mac);
        }

        /// <summary>
        /// Each input byte becomes exactly one entry, so the list always has the same length as the
        /// buffer. A byte that matches none of the listed keys becomes KeyPressType.NONE, for
        /// example three bytes where one is unrecognised still give three entries, one of them
        /// NONE.
        /// </summary>
        private List<KeyPressType> GetResultList(byte[] strResult)
        {
            List<KeyPressType> keyList = new List<KeyPressType>();
            foreach (var key in strResult)
            {
                KeyPressType type = KeyPressType.NONE;
                keyPressEnum enumType = (keyPressEnum)key;
                switch (enumType)
                {
                    case ppwrite_dll_wrapper.keyPressEnum.keyPressA:
                        {
                            type = KeyPressType.A;
                            break;
                        }
                    case ppwrite_dll_wrapper.keyPressEnum.keyPressB:
                        {
                            type = KeyPressType.B;
                            break;
                        }
                    case ppwrite_dll_wrapper.keyPressEnum.keyPressC:
                        {
                            type = KeyPressType.C;
                            break;
                        }
                    case ppwrite_dll_wrapper.keyPressEnum.keyPressD:
                        {
                            type = KeyPressType.D;
                            break;
                        }
                    case ppwrite_dll_wrapper.keyPressEnum.keyPressE:
                        {
                            type = KeyPressType.E;
                            break;
                        }
                    case ppwrite_dll_wrapper.keyPressEnum.keyPressF:
                        {
                            type = KeyPressType.F;
                            break;
                        }
                    case ppwrite_dll_wrapper.keyPressEnum.keyPressTrue:
                        {
                            type = KeyPressType.TRUE;
                            break;
                        }
                    case ppwrite_dll_wrapper.keyPressEnum.keyPressFalse:
                        {
                            type = KeyPressType.FALSE;
                            break;
                        }
                    case ppwrite_dll_wrapper.keyPressEnum.keyPressCancel:
                        {
                            type = KeyPressType.CANCEL;
                            break;
                        }
                    case ppwrite_dll_wrapper.keyPressEnum.keyPressOk:
                        {
                            type = KeyPressType.OK;
                            break;
                        }
                }
                keyList.Add(type);
            }

            return keyList;
        }

        private void OnDeviceError(IntPtr ctx, string pmac, int cmd, string msg)
        {
            DebugLogger.Error(string.Format("RobotpenPad::OnDeviceError Get device error: cmd:{0}, msg:{1}", cmd, msg));
        }


        private void OnDeviceAnswerResultEvt(IntPtr ctx, IntPtr strDeviceMac, int resID, IntPtr result, int nResultSize)
        {
            // The payload is copied into a managed buffer before resID is checked, so the native
            // pointer is not used after this point.
            string mac = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(strDeviceMac);
            byte[] resultbuf = new byte[nResultSize];
            System.Runtime.InteropServices.Marshal.Copy(result, resultbuf, 0, nResultSize);
            // For resID 21, subscribers get the MAC with a null key list instead of a decoded one,
            // so handlers must allow null.
            if (resID == 21)
            {
                DebugLogger.Debug(string.Format("RobotpenPad::OnDeviceAnswerResultEvt DeviceMac:{0}, resID:{1}", mac, resID));
                if (OnAnswerResult != null)
                {
                    OnAnswerResult(mac, null);
                }
                return;
            }
            // For resID 110, nothing is raised or logged.
            if (resID == 110)
            {
                return;
            }
            var strAnswerContent = GetResultList(resultbuf);
            // Joining the enum values with an empty separator logs keys A then C as "AC".
            DebugLogger.Debug(string.Format("RobotpenPad::OnDeviceAnswerResultEvt DeviceMac:{0}, resID:{1}，answerlist:", mac, resID) + string.Join("", strAnswerContent));
            if (OnAnswerResult != null)
            {
                OnAnswerResult(mac, strAnswerContent);
            }
        }
        /// <summary>
        /// Key presses are only logged, and no event is raised for them.
        /// </summary>
        private void OnDeviceKeyPressEvt(IntPtr ctx, IntPtr strDeviceMac, int keyValue)
        {
            string mac = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(strDeviceMac);
            DebugLogger.Debug(string.Format("RobotpenPad::OnDeviceKeyPressEvt DeviceMac:{0}, keyValue:{1}", mac, keyValue));
        }

        private void OnDeviceOptimizeDataEvt(IntPtr ctx, IntPtr pmac, ushort us, ushort ux, ushort uy, float width, float speed)
        {
            if (!m_bOptimize)
            {
                return;
            }
        }

        private void OnDeviceOriginDataEvt(IntPtr ctx, IntPtr strDeviceMac, ushort us, ushort ux, ushort uy, ushort up)
        {
            // Samples are discarded while answering is stopped, and also when optimization is on,
            // because that mode is meant to use the other callback.
            if (m_bStopRecvPenData)
            {
                return;
            }
            if (m_bOptimize)
            {
                return;
            }
            string mac = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(strDeviceMac);
            PenStatusEnum penStatus = PenStatusEnum.OnTheBoard;
            // Only status codes 17 and 33 leave the pen on the board; any other value is reported
            // as OffFromBoard. The raw up value is forwarded as the pressure argument.
            switch (Convert.ToInt32(us))
            {
                case 17:
                case 33:
                    {
                        break;
                    }
                default:
                    {
                        penStatus = PenStatusEnum.OffFromBoard;
                        break;
                    }
            }
            if (OnPenData != null)
            {
                OnPenData(mac, ux, uy, up, penStatus);
            }
        }
        /// <summary>
        /// The native MAC pointer is turned into a string and passed on as a Disconnect.
        /// </summary>
        private void OnDeviceDisconnectEvt(IntPtr ctx, IntPtr strDeviceMac)
        {
            string mac = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(strDeviceMac);
            DebugLogger.Debug("RobotpenPad::OnDeviceDisconnectEvt Device disconnect: Mac=" + mac);
            if (OnConnectStatus != null)
            {
                OnConnectStatus(mac, ConnectStatus.Disconnect);
            }
        }
        private void OnDeviceNameEvt(IntPtr ctx, string strDeviceMac, string strDeviceName)
        {

        }
        /// <summary>
        /// Name results are only logged, and name events are ignored.
        /// </summary>
        private void OnDeviceNameResult(IntPtr ctx, string strDeviceMac, int res, string strDeviceName)
        {
            DebugLogger.Debug("RobotpenPad::OnDeviceNameResult DeviceMac: " + strDeviceMac + ", DeviceName:" + strDeviceName);
        }
        /// <summary>
        /// A newly discovered MAC is reported as Connect, and a consumer such as PendoPadManager
        /// uses this to create or revive its per-device entry.
        /// </summary>
        private void OnDeviceMacEvt(IntPtr ctx, string strDeviceMac)
        {
            DebugLogger.Debug("RobotpenPad::OnDeviceMacEvt New DeviceMac: " + strDeviceMac);
            if (OnConnectStatus != null)
            {
                OnConnectStatus(strDeviceMac, ConnectStatus.Connect);
            }
        }
        /// <summary>
        /// A static logger named "DebugLog", shared by every instance and used by all log calls in
        /// this class.
        /// </summary>
        private static ILog DebugLogger = LogManager.GetLogger("DebugLog");
    }
}
