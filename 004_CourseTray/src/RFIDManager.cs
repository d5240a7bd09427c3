/*
 * Drives a USB answer-clicker receiver through SWHidApi and relays students' answers to a web API.
 * StartClass connects if needed. Then, on a background thread, it stops any earlier session,
 * checks the receiver's parameters, fetches the class's students, writes their clicker ids to the
 * receiver's whitelist and starts reading with ProcessDelegate as the callback. StartAnswer opens
 * a question: ProcessDelegate normalizes each incoming key, maps the clicker id to a user id and
 * queues the result, and a polling thread drains the queue every two seconds and posts batches.
 * Connection state lives in the static DeviceStatus, ErrorCode and ErrorMessage fields, and
 * changes are announced through the static OnStatusChanged event, so the static callback can reach
 * them.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.IO;
using System.Windows;
using log4net;
using RFID;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CourseTray.Utils;
using CourseCommon.Utils;

namespace CourseTray
{
    class RFIDManager
    {
        /// <summary>
        /// These three values match what the methods below write into DeviceStatus, but the code
        /// writes plain literals 1, 2 and 3 rather than these names, so changing a constant here
        /// does not change what is reported.
        /// </summary>
        public const int RFID_CONNECT_RIGHT = 1;
        public const int RFID_CONNECT_RIGHTONERROR = 2;
        public const int RFID_CONNECT_WRONG = 3;

        /// <summary>
        /// Each failing step in ConnectRFID, StartClass and ProcessDelegate stores exactly one of
        /// these codes in ErrorCode together with a matching ErrorMessage; RFID_ERROR_NO goes with
        /// an empty message after a successful connect or class start.
        /// </summary>
        public const int RFID_ERROR_NO = 0;
        public const int RFID_ERROR_GETDEVICEINFO = 1;
        public const int RFID_ERROR_OPENDEVICE = 2;
        public const int RFID_ERROR_NOUSBDEVICE = 3;
        public const int RFID_ERROR_NOCLASSID = 4;
        public const int RFID_ERROR_NOSTUDENT = 5;
        public const int RFID_ERROR_STARTREAD = 6;
        public const int RFID_ERROR_SETWHITELIST = 7;
        public const int RFID_ERROR_GETSTUDENTLIST = 8;
        public const int RFID_ERROR_SETDEVICEPARAM = 9;
        public const int RFID_ERROR_STARTCLASSTHREAD = 10;
        /// <summary>
        /// Set only from ProcessDelegate when the receiver callback reports message 1.
        /// </summary>
        public const int RFID_ERROR_DEVICEDISCONNECT = 11;

        /// <summary>
        /// 判断题
        /// </summary>
        public const int QUESTION_TYPE_TRUEFALSE = 1;
        /// <summary>
        /// 单选题
        /// </summary>
        public const int QUESTION_TYPE_SINGLECHOICE = 2;
        /// <summary>
        /// 不定项选择
        /// </summary>
        public const int QUESTION_TYPE_MULTICHOICE = 3;
        /// <summary>
        /// 不定项选择（折叠）
        /// </summary>
        public const int QUESTION_TYPE_UNCERTAINCHOICE = 6;
        /// <summary>
        /// 排序题
        /// </summary>
        public const int QUESTION_TYPE_SORTING = 15;
        /// <summary>
        /// 抢答器抢答
        /// </summary>
        public const int QUESTION_TYPE_QUIZ = 98;
        /// <summary>
        /// 多选分组投票
        /// </summary>
        public const int QUESTION_TYPE_MULTIVOTE = 99;
        /// <summary>
        /// 单选分组投票
        /// </summary>
        public const int QUESTION_TYPE_SINGLEVOTE = 100;

        /// <summary>
        /// Failures are written to both loggers; routine tracing goes only to the debug log.
        /// </summary>
        private static ILog debugLogger = LogManager.GetLogger("DebugLog");
        private static ILog errorLogger = LogManager.GetLogger("ErrorLog");

        /// <summary>
        /// Static, so every instance and the static callback share one value; the constructor
        /// resets it to 3, which makes the next StartClass reconnect.
        /// </summary>
        public static int DeviceStatus;            //1 已连接 2 已连接但有错误 3 未连接
        /// <summary>
        /// Every StatusChangedEvent call in this class passes DeviceStatus, ErrorCode and
        /// ErrorMessage as they stand, so the event arguments mirror these three fields at the
        /// moment of raising.
        /// </summary>
        public static int ErrorCode;
        public static String ErrorMessage;

        /// <summary>
        /// Filled by ReadDeviceParam and handed back unchanged to SWHid_SetDeviceParam, so a write
        /// depends on a prior successful read; SetDeviceParam keeps that order.
        /// </summary>
        private byte m_bDevType;
        /// <summary>
        /// Replaced with a fresh buffer on every read; only its first 8 bytes are compared against
        /// the desired parameters.
        /// </summary>
        private byte[] m_barrDeviceParams;
        /// <summary>
        /// Target whitelist built by StartClass from the student list, one object with a single
        /// DeviceID string per student who has a clicker id; WriteWhiteList pushes exactly this
        /// list to the receiver.
        /// </summary>
        public JArray WebWhiteListJArray;
        /// <summary>
        /// Whitelist read back from the receiver in the same object shape, each id as 8 uppercase
        /// hex digits; it is compared with the web list so an unchanged whitelist is not rewritten.
        /// </summary>
        public JArray DeviceWhiteListJArray;
        /// <summary>
        /// Replaced on each StartClass: null means the fetch or JSON parse failed, an empty list
        /// means the class has no students, and both end the class start with an error status.
        /// </summary>
        public List<StudentInfo> StudentList;
        /// <summary>
        /// Base URL prefix: it starts as Global.API_HOST and is overwritten by the domain passed to
        /// StartClass. The request paths are appended directly and begin with "api", so the value
        /// must already end with a slash.
        /// </summary>
        private String mDomain;
        /// <summary>
        /// Desired 64-byte parameter block. The constructor sets the first eight bytes and the rest
        /// stay zero. SetDeviceParam compares only those eight bytes with the receiver, while
        /// WriteDeviceParam sends the block with a length of 32.
        /// </summary>
        private byte[] m_barrEBagDeviceParams = new byte[64]; 

        /// <summary>
        /// Gate for ProcessDelegate: keys that arrive while this is false are logged and dropped.
        /// </summary>
        private static bool m_bisAnswer = false;
        /// <summary>
        /// Each queued answer's Timelength is measured in milliseconds from this moment.
        /// </summary>
        private static DateTime m_timeStartAnswer;
        /// <summary>
        /// Selects the normalization branch in ProcessDelegate and the quiz endpoint in postAnswer;
        /// a type with no matching case leaves Answer unset, but the entry is still queued.
        /// </summary>
        private static int m_iQuestionType = 0;
        /// <summary>
        /// Question payload sent with every batch; postAnswer refuses to post while it is null.
        /// </summary>
        private JObject m_strQuestionContent;
        /// <summary>
        /// Hand-off between the callback (producer) and the post thread (consumer). StopAnswer,
        /// which StartAnswer calls first, creates the queue if it is missing, so it exists before
        /// m_bisAnswer turns true and ProcessDelegate starts enqueuing.
        /// </summary>
        private static ConcurrentQueue<EBagAnswer> m_cqAnswerList;
        /// <summary>
        /// Loop flag of the post thread; after it is cleared, the thread exits at its next check,
        /// at most one 2-second sleep or one posting round later.
        /// </summary>
        private static bool m_bPostAnswer = false;
        /// <summary>
        /// Maps clicker id strings to user ids, built by parseStudentList; while it is null,
        /// ProcessDelegate queues nothing.
        /// </summary>
        private static Hashtable m_hashDeviceidWithUserid;
        /// <summary>
        /// Id of the open question; StopAnswer acts only when given this id or a blank one.
        /// </summary>
        private static String m_iQuestionid;
        /// <summary>
        /// Optional list of user ids allowed to answer the current question; null or empty lets
        /// every mapped student through.
        /// </summary>
        private static JArray m_jarrQuestionUsers;
        /// <summary>
        /// A single delegate instance held in a static field; StartRead registers this same object,
        /// and the field keeps it referenced for as long as the type is loaded.
        /// </summary>
        private static SWHidApi.CallbackDelegate processDelegate = ProcessDelegate;

        /// <summary>
        /// Quiz state: StartAnswer sets it to true, the first "H" key clears it, and every later
        /// key is ignored.
        /// </summary>
        private static bool m_bFirstAnswer = false;

        /// <summary>
        /// Raised from the caller's thread for the synchronous failures in StartClass, from the
        /// callback thread on disconnect, and on the UI dispatcher for outcomes of the start-class
        /// thread.
        /// </summary>
        public static event RFIDStatusChangedEventHandler OnStatusChanged;

        /// <summary>
        /// Checks for subscribers first, so raising with no handlers attached does nothing.
        /// </summary>
        public static void StatusChangedEvent(RFIDStatusEventArgs e)
        {
            if (OnStatusChanged != null)
            {
                OnStatusChanged(e);
            }
        }

        /// <summary>
        /// Setting DeviceStatus to 3 here makes the first StartClass open the receiver through
        /// ConnectRFID.
        /// </summary>
        public  RFIDManager()
        {
            mDomain = CourseCommon.Utils.Global.API_HOST;

            DeviceStatus = 3;

            // Only these eight bytes take part in the comparison in SetDeviceParam; changing any
            // of them makes the next class start rewrite the receiver's parameters.
            m_barrEBagDeviceParams[0] = 0x00;
            m_barrEBagDeviceParams[1] = 0x00;
            m_barrEBagDeviceParams[2] = 0x03;
            m_barrEBagDeviceParams[3] = 0x01;
            m_barrEBagDeviceParams[4] = 0x00;
            m_barrEBagDeviceParams[5] = 0x01;
            m_barrEBagDeviceParams[6] = 0x01;
            m_barrEBagDeviceParams[7] = 0x01;
        }

        /// <summary>
        /// Returns true only when device 0 opens and its system info can be read. Each failure sets
        /// status 3 with its own error code and message but raises no event; StartClass raises it
        /// instead.
        /// </summary>
        public bool ConnectRFID()
        {
            debugLogger.Debug("RFIDManager:ConnectRFID");
            int udevCount = SWHidApi.SWHid_GetUsbCount();
            string sn = "";
            byte[] psn = new byte[256];
            UInt16 i = 0;
            // The loop only logs what each attached receiver reports; the values read here do not
            // influence which device gets opened.
            for (i = 0; i < udevCount; ++i)
            {
                SWHidApi.SWHid_GetUsbInfo(i, psn);
                sn = Encoding.Default.GetString(psn);
                debugLogger.Debug("strSN:" + sn);
            }

            if (udevCount > 0)
            {
                // Index 0 is opened, so with several receivers attached the first enumerated one
                // is used.
                if (SWHidApi.SWHid_OpenDevice(0))
                {
                    byte[] pdevInfo = new byte[64];
                    // On failure the just-opened device is closed again, so a later ConnectRFID
                    // starts from a closed state.
                    if (!SWHidApi.SWHid_GetDeviceSystemInfo(pdevInfo))
                    {
                        SWHidApi.SWHid_CloseDevice();
                        debugLogger.Debug("获取系统信息失败");
                        DeviceStatus = 3;
                        ErrorCode = RFID_ERROR_GETDEVICEINFO;
                        ErrorMessage = "获取系统信息失败";
                        return false;
                    }

                    string str1 = "";
                    string str2 = "";
                    // Each version byte holds the major number in its high nibble and the minor in
                    // its low nibble, for example 0x23 becomes "2.3".
                    str1 += String.Format("软件版本:{0:D}.{1:D}\r\n", pdevInfo[0] >> 4, pdevInfo[0] & 0x0F);
                    str1 += String.Format("硬件版本:{0:D}.{1:D}\r\n", pdevInfo[1] >> 4, pdevInfo[1] & 0x0F);
                    str1 += "序列号:";
                    // Bytes 2 to 8 form the serial number, each printed as two uppercase hex
                    // digits, giving 14 characters.
                    for (int i1 = 0; i1 < 7; ++i1)
                    {
                        str2 = String.Format("{0:X2}", pdevInfo[i1 + 2]);
                        str1 += str2;
                    }
                    str1 += "\r\n";
                    // Reading stays off after connecting; StartRead turns it on only once
                    // parameters and whitelist are in place.
                    SWHidApi.SWHid_StopRead();
                    debugLogger.Debug(str1);
                    DeviceStatus = 1;
                    ErrorCode = RFID_ERROR_NO;
                    ErrorMessage = "";
                    return true;
                }
                else
                {
                    debugLogger.Debug("打开设备失败");
                    DeviceStatus = 3;
                    ErrorCode = RFID_ERROR_OPENDEVICE;
                    ErrorMessage = "打开设备失败";
                    return false;
                }
            }
            else
            {
                debugLogger.Debug("没有找到usb设备");
                DeviceStatus = 3;
                ErrorCode = RFID_ERROR_NOUSBDEVICE;
                ErrorMessage = "没有找到USB设备";
                return false;
            }
        }

        /// <summary>
        /// Returns false when the read fails, without trying a write; returns true when the first 8
        /// bytes already match or when the write succeeds.
        /// </summary>
        public bool SetDeviceParam()
        {
            debugLogger.Debug("RFIDManager:SetDeviceParam");

            if (ReadDeviceParam())
            {
                byte[] subArray1 = new byte[8]; //存储从rfid器读取的参数
                byte[] subArray2 = new byte[8]; //存储本地待写的参数
                // Only the first 8 bytes are compared: if the receiver returns the same first 8
                // bytes but different later bytes, nothing is rewritten.
                Array.Copy(m_barrDeviceParams, 0, subArray1, 0, 8);
                Array.Copy(m_barrEBagDeviceParams, 0, subArray2, 0, 8);
                if (ByteArrayEquals(subArray1, subArray2))
                {
                    debugLogger.Debug("机器设置参数正确，不需要重新设置");
                    return true;
                }
                else
                {
                    debugLogger.Debug("机器设置参数不正确，需要重新设置");

                    if (WriteDeviceParam())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 读取设备参数
        /// </summary>
        /// <returns>读取成功返回true否则返回false</returns>
        private bool ReadDeviceParam()
        {
            debugLogger.Debug("RFIDManager:ReadDeviceParam");
            // A new 64-byte buffer is allocated on every call, while 32 is passed as the length to
            // read.
            m_barrDeviceParams = new byte[64];

            // The device type comes back through the out parameter and is stored for
            // WriteDeviceParam.
            if (!SWHidApi.SWHid_ReadDeviceParam(out m_bDevType, m_barrDeviceParams, 32))
            {
                debugLogger.Debug("读取机器参数出错");
                return false;
            }
            else
            {
                debugLogger.Debug("读取机器参数成功 m_bDevType:" + m_bDevType.ToString());
                return true;
            }
        }

        /// <summary>
        /// 设置设备参数
        /// </summary>
        /// <returns>设置成功返回true否则返回false</returns>
        private bool WriteDeviceParam()
        {
            debugLogger.Debug("RFIDManager:WriteDeviceParam");

            // Writes the desired block using the device type from the last read; SetDeviceParam
            // ensures ReadDeviceParam ran first.
            if (!SWHidApi.SWHid_SetDeviceParam(m_bDevType, m_barrEBagDeviceParams, 32))
            {
                debugLogger.Debug("设置机器参数出错");
                return false;
            }
            else
            {
                debugLogger.Debug("设置机器参数成功");
                return true;
            }
        }

        /// <summary>
        /// Three paths: read succeeds and lists match, so nothing is written; read succeeds and
        /// lists differ, so the list is written; read fails, so it is written directly. Requires
        /// WebWhiteListJArray to be built first, as StartClass does.
        /// </summary>
        public bool SetWhiteList()
        {
            debugLogger.Debug("RFIDManager:SetWhiteList");

            // ReadWhiteList also returns false when the receiver holds zero entries, so an empty
            // receiver takes the direct-write path below.
            if (ReadWhiteList())
            {
                //读取之后对比
                if (ContrastWhiteList(WebWhiteListJArray, DeviceWhiteListJArray))
                {
                    debugLogger.Debug("白名单无变化，不需要写入");
                    return true;
                }
                else
                {
                    debugLogger.Debug("白名单有变化，需要写入");
                    if (!WriteWhiteList())
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                //读取出错后直接写
                if (!WriteWhiteList())
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
        }

        /// <summary>
        /// 读取设备白名单
        /// </summary>
        /// <returns>读取成功返回true否则返回false</returns>
        private bool ReadWhiteList()
        {
            debugLogger.Debug("RFIDManager:ReadWhiteList");

            // The receiver fills this buffer with 4 bytes per whitelist entry and reports the
            // entry count separately.
            byte[] pwhite = new byte[1024];
            ushort iListNum = 0;

            if (!SWHidApi.SWHid_ReadWhiteList(pwhite, out iListNum))
            {
                debugLogger.Debug("读取白名单出错");
                return false;
            }
            else
            {
                debugLogger.Debug("iListNum:" + iListNum.ToString());
                // With zero entries DeviceWhiteListJArray keeps its old contents, but SetWhiteList
                // skips the comparison whenever this method returns false.
                if (iListNum > 0)
                {
                    string aa = "";

                    // Reused and cleared so a second read does not append to the list from an
                    // earlier class.
                    if (DeviceWhiteListJArray == null)
                    {
                        DeviceWhiteListJArray = new JArray();
                    }
                    else
                    {
                        DeviceWhiteListJArray.Clear();
                    }

                    for (int i = 0; i < iListNum; i++)
                    {
                        // Entry i occupies bytes 4i to 4i+3 in stored order, for example 0x12 0x34
                        // 0x56 0x78 becomes "12345678", the same form StartClass produces from
                        // student ids.
                        byte[] bb = new byte[4];
                        bb[0] = pwhite[i * 4];
                        bb[1] = pwhite[i * 4 + 1];
                        bb[2] = pwhite[i * 4 + 2];
                        bb[3] = pwhite[i * 4 + 3];
                        aa = aa + RFIDManager.byteToHexStr(bb) + " ";
                        JObject jo = new JObject();
                        jo.Add("DeviceID", RFIDManager.byteToHexStr(bb));
                        DeviceWhiteListJArray.Add(jo);
                    }
                    debugLogger.Debug("白名单:" + aa);
                    return true;
                }
                else
                {
                    debugLogger.Debug("机器内无白名单");
                    return false;
                }
            }
        }

        /// <summary>
        /// 设置设备白名单
        /// </summary>
        /// <returns>写入成功返回true否则返回false</returns>
        private bool WriteWhiteList()
        {
            debugLogger.Debug("RFIDManager:WriteWhiteList");

            // Everything is deleted first, so the write replaces the receiver's list rather than
            // merging into it; if the delete fails nothing is written and the old whitelist stays.
            if (!SWHidApi.SWHid_DeleteAllWhiteList())
            {
                debugLogger.Debug("删除白名单失败");
                return false;
            }
            else
            {
                string strHex = "";
                // Ids are joined without separators, for example "12345678" and "0000ABCD" give
                // "123456780000ABCD", which converts to 8 bytes, four per entry.
                foreach (JObject jo in WebWhiteListJArray)
                {
                    strHex += jo["DeviceID"].ToString();
                }

                byte[] barr = RFIDManager.StrToToHexByte(strHex);
                System.Threading.Thread.Sleep(100);

                // The count passed is the number of list objects, so the byte array must hold
                // exactly four bytes per entry for the receiver to read it correctly.
                if(!SWHidApi.SWHid_WriteWhiteList(barr, (ushort)WebWhiteListJArray.Count()))
                {
                    debugLogger.Debug("写入白名单失败");
                    return false;
                }
                else
                {
                    debugLogger.Debug("写入白名单成功");
                    return true;
                }
            }
        }

        /// <summary>
        /// Order matters: start reading, initialise the callback mechanism, start the receive
        /// thread, then register processDelegate. Only the first two calls are checked; a failure
        /// in either returns false before the callback is registered.
        /// </summary>
        public bool StartRead()
        {
            debugLogger.Debug("RFIDManager:StartRead");
            System.Threading.Thread.Sleep(100);

            if (SWHidApi.SWHid_StartRead())
            {
                debugLogger.Debug("SWHid_StartRead成功");
                System.Threading.Thread.Sleep(100);
                if(SWHidApi.SWHid_InitCallBack())
                {
                    debugLogger.Debug("SWHid_InitCallBack成功");
                    SWHidApi.SWHid_StartRecvThread();
                    SWHidApi.SWHid_SetCallbackAddrWithJsonNoSort(processDelegate);
                    return true;
                }
                else
                {
                    debugLogger.Debug("SWHid_InitCallBack失败");
                    return false;
                }
            }
            else
            {
                debugLogger.Debug("SWHid_StartRead失败");
                return false;
            }
        }

        /// <summary>
        /// Returns almost at once: only the class id check and a reconnect happen on the caller's
        /// thread, and the rest runs on a new thread whose outcome is reported through
        /// OnStatusChanged.
        /// </summary>
        public void StartClass(String classid,String domain)
        {
            debugLogger.Debug("RFIDManager:StartClass classid:" + classid + " Domain:" + domain);
            mDomain = domain;

            // An empty class id leaves the device untouched and reports status 2, connected but
            // unusable.
            if (classid == null || classid == "")
            {
                debugLogger.Debug("RFIDManager:classid is null or empty,can not start class");
                DeviceStatus = 2;
                ErrorCode = RFID_ERROR_NOCLASSID;
                ErrorMessage = "班级ID为空，无法使用答题器上课";
                StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus,ErrorCode,ErrorMessage));
                return;
            }

            // Only a disconnected receiver is reopened; it is closed first so ConnectRFID starts
            // from a closed state. States 1 and 2 keep the current connection.
            if (DeviceStatus == 3)
            {
                SWHidApi.SWHid_CloseDevice();
                
                if (!ConnectRFID())
                {
                    debugLogger.Debug("RFIDManager:device connect failed,can not start class");
                    StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
                    return;
                }
            }

            try
            {
                // Each call starts its own thread; two quick calls run two threads that touch the
                // receiver and the shared lists.
                var startClassThread = new Thread(delegate()
                {
                    // Clears any answer session, callback and reading left from a previous class
                    // before parameters and whitelist are changed.
                    StopClass();

                    if (SetDeviceParam())
                    {
                        // Blocking network fetch on this worker thread, taking up to the 10-second
                        // request timeout.
                        StudentList = getStudentList(classid);
                        // Built right after the fetch so answers can be resolved once reading
                        // starts; it is null when the list is null or empty.
                        m_hashDeviceidWithUserid = parseStudentList();
                        if (StudentList != null)
                        {
                            if (StudentList.Count() == 0)
                            {
                                // Installs a WPF dispatcher context on this worker thread; Send
                                // then runs the lambda synchronously on the UI thread, so the
                                // status fields change and OnStatusChanged handlers run there
                                // while the worker waits. This needs Application.Current to exist.
                                SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                System.Threading.SynchronizationContext.Current.Send((_) =>
                                {
                                    DeviceStatus = 2;
                                    ErrorCode = RFIDManager.RFID_ERROR_NOSTUDENT;
                                    ErrorMessage = "学生列表为空，无法上课";
                                    debugLogger.Debug("RFIDManager:StartClass---DeviceStatus:" + DeviceStatus.ToString()
                                        + " ErrorCode:" + ErrorCode.ToString()
                                        + " ErrorMessage:" + ErrorMessage);
                                    StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
                                }, null);
                            }
                            else
                            {
                                // The whitelist is rebuilt from scratch on every class start.
                                if (WebWhiteListJArray == null)
                                {
                                    WebWhiteListJArray = new JArray();
                                }
                                else
                                {
                                    WebWhiteListJArray.Clear();
                                }
                                foreach (StudentInfo si in StudentList)
                                {
                                    String strDeviceid = si.datiqi_id;
                                    // Students without a clicker id get no whitelist entry.
                                    if (String.IsNullOrEmpty(strDeviceid) == false)
                                    {
                                        // Ids longer than 8 characters are taken as decimal and
                                        // turned into 8-digit uppercase hex. For example, "305419896"
                                        // becomes "12345678". If parsing fails, the raw text is
                                        // kept and added unchanged. parseStudentList applies the
                                        // same rule, so whitelist ids and map keys match.
                                        if (strDeviceid.Length > 8)
                                        {
                                            try
                                            {
                                                strDeviceid = Convert.ToString(long.Parse(strDeviceid), 16).ToUpper().PadLeft(8, '0');
                                            }
                                            catch (Exception ex)
                                            {
                                                debugLogger.Error("RFIDManager:datiqi_id parse error:" + ex);
                                                errorLogger.Error("RFIDManager:datiqi_id parse error:" + ex);
                                            }
                                        }
                                        // Each entry has the same single-property shape that
                                        // ReadWhiteList produces, which is what ContrastWhiteList
                                        // compares.
                                        WebWhiteListJArray.Add(new JObject
                                        {
                                            new JProperty("DeviceID", strDeviceid)
                                        });
                                    }
                                }

                                // When no student has a clicker id, the whitelist step is skipped
                                // and reading starts with whatever list the receiver already
                                // holds.
                                if (WebWhiteListJArray.Count() == 0)
                                {
                                    if (StartRead())
                                    {
                                        SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                        System.Threading.SynchronizationContext.Current.Send((_) =>
                                        {
                                            DeviceStatus = 1;
                                            ErrorCode = RFIDManager.RFID_ERROR_NO;
                                            ErrorMessage = "";
                                            debugLogger.Debug("RFIDManager:StartClass---DeviceStatus:" + DeviceStatus.ToString()
                                                + " ErrorCode:" + ErrorCode.ToString()
                                                + " ErrorMessage:" + ErrorMessage);
                                            StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
                                        }, null);
                                    }
                                    else
                                    {
                                        SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                        System.Threading.SynchronizationContext.Current.Send((_) =>
                                        {
                                            DeviceStatus = 2;
                                            ErrorCode = RFIDManager.RFID_ERROR_STARTREAD;
                                            ErrorMessage = "开始读取答题器数据失败";
                                            debugLogger.Debug("RFIDManager:StartClass---DeviceStatus:" + DeviceStatus.ToString()
                                                + " ErrorCode:" + ErrorCode.ToString()
                                                + " ErrorMessage:" + ErrorMessage);
                                            StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
                                        }, null);
                                    }
                                }
                                else
                                {
                                    // The whitelist is written before reading starts, so the
                                    // receiver filters by the current class from its first key.
                                    if (SetWhiteList())
                                    {
                                        if (StartRead())
                                        {
                                            SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                            System.Threading.SynchronizationContext.Current.Send((_) =>
                                            {
                                                DeviceStatus = 1;
                                                ErrorCode = RFIDManager.RFID_ERROR_NO;
                                                ErrorMessage = "";
                                                debugLogger.Debug("RFIDManager:StartClass---DeviceStatus:" + DeviceStatus.ToString()
                                                    + " ErrorCode:" + ErrorCode.ToString()
                                                    + " ErrorMessage:" + ErrorMessage);
                                                StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
                                            }, null);
                                        }
                                        else
                                        {
                                            SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                            System.Threading.SynchronizationContext.Current.Send((_) =>
                                            {
                                                DeviceStatus = 2;
                                                ErrorCode = RFIDManager.RFID_ERROR_STARTREAD;
                                                ErrorMessage = "开始读取答题器数据失败";
                                                debugLogger.Debug("RFIDManager:StartClass---DeviceStatus:" + DeviceStatus.ToString()
                                                    + " ErrorCode:" + ErrorCode.ToString()
                                                    + " ErrorMessage:" + ErrorMessage);
                                                StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
                                            }, null);
                                        }
                                    }
                                    else
                                    {
                                        SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                        System.Threading.SynchronizationContext.Current.Send((_) =>
                                        {
                                            DeviceStatus = 2;
                                            ErrorCode = RFIDManager.RFID_ERROR_SETWHITELIST;
                                            ErrorMessage = "设置答题器白名单失败";
                                            debugLogger.Debug("RFIDManager:StartClass---DeviceStatus:" + DeviceStatus.ToString()
                                                + " ErrorCode:" + ErrorCode.ToString()
                                                + " ErrorMessage:" + ErrorMessage);
                                            StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
                                        }, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A null StudentList means the request, the empty response or the JSON
                            // parse failed.
                            SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                            System.Threading.SynchronizationContext.Current.Send((_) =>
                            {
                                DeviceStatus = 2;
                                ErrorCode = RFIDManager.RFID_ERROR_GETSTUDENTLIST;
                                ErrorMessage = "获取学生列表失败";
                                debugLogger.Debug("RFIDManager:StartClass---DeviceStatus:" + DeviceStatus.ToString()
                                    + " ErrorCode:" + ErrorCode.ToString()
                                    + " ErrorMessage:" + ErrorMessage);
                                StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
                            }, null);
                        }
                    }
                    else
                    {
                        // A parameter failure stops here, before any student fetch or whitelist
                        // change.
                        SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                        System.Threading.SynchronizationContext.Current.Send((_) =>
                        {
                            DeviceStatus = 2;
                            ErrorCode = RFIDManager.RFID_ERROR_SETDEVICEPARAM;
                            ErrorMessage = "接收器参数设置失败";
                            debugLogger.Debug("RFIDManager:StartClass---DeviceStatus:" + DeviceStatus.ToString()
                                    + " ErrorCode:" + ErrorCode.ToString()
                                    + " ErrorMessage:" + ErrorMessage);
                            StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
                        }, null);
                    }

                    debugLogger.Debug("RFIDManager:StartClass done");
                });
                startClassThread.Start();
            }
            catch (Exception ex)
            {
                // This handler covers only creating and starting the thread; exceptions thrown
                // inside the thread body are not caught here.
                debugLogger.Error("RFIDManager:start class thread failed:" + ex);
                errorLogger.Error("RFIDManager:start class thread failed:" + ex);

                DeviceStatus = 2;
                ErrorCode = RFID_ERROR_STARTCLASSTHREAD;
                ErrorMessage = "开始上课线程出错";
                debugLogger.Debug("RFIDManager:StartClass---DeviceStatus:" + DeviceStatus.ToString()
                                                + " ErrorCode:" + ErrorCode.ToString()
                                                + " ErrorMessage:" + ErrorMessage);
                StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
            }
        }

        /// <summary>
        /// Static so ProcessDelegate can call it on disconnect. It stops the answer session,
        /// releases the callback, then stops reading; failures are only logged, so it can run when
        /// nothing is active.
        /// </summary>
        public static void StopClass()
        {
            debugLogger.Debug("RFIDManager:StopClass");
            // An empty id passes StopAnswer's blank check, so whatever question is open gets
            // stopped.
            StopAnswer("");
            System.Threading.Thread.Sleep(100);
            if (!SWHidApi.SWHid_ReleaseCallBack())
            {
                debugLogger.Debug("RFIDManager:StopClass---SWHid_ReleaseCallBack return false");
            }
            System.Threading.Thread.Sleep(100);
            if (!SWHidApi.SWHid_StopRead())
            {
                debugLogger.Debug("RFIDManager:StopClass---SWHid_StopRead return false");
            }
        }

        /// <summary>
        /// The device is stopped before its handle is closed.
        /// </summary>
        public void Exit()
        {
            debugLogger.Debug("RFIDManager:Exit");
            StopClass();
            System.Threading.Thread.Sleep(100);
            SWHidApi.SWHid_CloseDevice();
        }

        /// <summary>
        /// Stops the previous question, resets the session fields, empties the queue and starts a
        /// fresh post thread.
        /// </summary>
        public void StartAnswer(StartAnswerCmdContent startAnswerCmdContent)
        {
            debugLogger.Debug("RFIDManager:StartAnswer");

            // Passing the current id satisfies StopAnswer's match and clears m_bPostAnswer, so the
            // previous post thread leaves its loop at its next check.
            StopAnswer(m_iQuestionid);

            m_timeStartAnswer = DateTime.Now;
            m_bisAnswer = true;
            m_iQuestionType = startAnswerCmdContent.question_type;
            m_strQuestionContent = startAnswerCmdContent.contents;
            m_iQuestionid = startAnswerCmdContent.qti_id;
            m_jarrQuestionUsers = startAnswerCmdContent.users;
            // A quiz accepts one buzz per question; resetting here opens the next round.
            m_bFirstAnswer = true;
            // Draining prevents answers from the previous question being posted under the new one.
            if (m_cqAnswerList == null)
            {
                m_cqAnswerList = new ConcurrentQueue<EBagAnswer>();
            }
            else
            {
                // The empty loop body drains the queue: TryDequeue repeats until it returns false.
                EBagAnswer ebaDecode;
                do
                {
                } while (m_cqAnswerList.TryDequeue(out ebaDecode));
            }

            StartPostAnswerThread();
        }

        /// <summary>
        /// Ids for other questions are ignored, for example StopAnswer("q2") while "q1" is open
        /// does nothing; null or whitespace stops any open question.
        /// </summary>
        public static void StopAnswer(string question_id)
        {
            debugLogger.Debug("RFIDManager:StopAnswer question_id:" + question_id);
            if (question_id == m_iQuestionid ||
                String.IsNullOrWhiteSpace(question_id))
            {
                // Clearing the gate first makes ProcessDelegate drop new keys; answers still
                // queued are discarded below rather than posted.
                m_bisAnswer = false;
                StopPostAnswerThread();

                if (m_cqAnswerList == null)
                {
                    m_cqAnswerList = new ConcurrentQueue<EBagAnswer>();
                }
                else
                {
                    EBagAnswer ebaDecode;
                    do
                    {
                    } while (m_cqAnswerList.TryDequeue(out ebaDecode));
                }
            }
        }

        /// <summary>
        /// One thread per StartAnswer, polling every two seconds until m_bPostAnswer is cleared.
        /// </summary>
        private void StartPostAnswerThread()
        {
            debugLogger.Debug("RFIDManager:StartPostAnswerThread");
            m_bPostAnswer = true;
            try
            {
                var StartPostAnswerThread = new Thread(delegate()
                {
                    while (m_bPostAnswer)
                    {
                        if (m_cqAnswerList.Count() > 0)
                        {
                            // All queued answers go into one array of {userid, answer, timelength}
                            // objects, one post per round.
                            JArray jarruserContent = new JArray();
                            EBagAnswer ebaDecode;
                            while (m_cqAnswerList.TryDequeue(out ebaDecode))
                            {
                                JObject jsonItem = new JObject();
                                jsonItem.Add("userid", ebaDecode.Userid);
                                jsonItem.Add("answer", ebaDecode.Answer);
                                jsonItem.Add("timelength", ebaDecode.Timelength);
                                jarruserContent.Add(jsonItem);
                            }

                            // Up to five attempts with no pause between them; after five failures
                            // the batch is lost, because its entries were already dequeued.
                            for (int z = 0; z < 5; z++)
                            {
                                // m_strQuestionContent is read on each attempt, so it reflects the
                                // latest StartAnswer.
                                if (postAnswer(jarruserContent, m_strQuestionContent))
                                {
                                    break; ;
                                }
                            }
                        }
                        //每2秒检测一次有没有答案可以向服务器发送
                        Thread.Sleep(2000);
                    }
                    debugLogger.Debug("RFIDManager:PostAnswerThread done");
                });
                StartPostAnswerThread.Start();
            }
            catch(Exception ex)
            {
                debugLogger.Error("RFIDManager:StartPostAnswerThread failed:" + ex);
                errorLogger.Error("RFIDManager:StartPostAnswerThread failed:" + ex);
            }
        }

        /// <summary>
        /// Only clears the flag and does not wait; the thread may still finish a sleep or a posting
        /// round.
        /// </summary>
        private static void StopPostAnswerThread()
        {
            debugLogger.Debug("RFIDManager:StopPostAnswerThread");
            m_bPostAnswer = false;
        }

        /// <summary>
        /// GET request whose info parameter is JSON with encoded quotes; the class id is inserted
        /// unquoted, so "15" gives info={"class_id":15}. Returns the response's recordset, or null
        /// on a network error, empty body, null result or parse error.
        /// </summary>
        private List<StudentInfo> getStudentList(String classid)
        {
            debugLogger.Debug("RFIDManager:getStudentList classid:" + classid);

            String responseString = "";

            try
            {
                String strUrl = mDomain + "api/?q=json/ebag/Classes/getStudentByClassid&info={%22class_id%22:" + classid + "}";
                var req = WebRequest.Create(strUrl);
                // A timeout raises an exception that the catch below turns into an empty response,
                // so it ends as null.
                req.Timeout = 10000; //10秒超时

                using (var response = req.GetResponse() as HttpWebResponse)
                {
                    Console.WriteLine(response.StatusDescription);
                    var dataStream = response.GetResponseStream();
                    var reader = new StreamReader(dataStream);
                    string text = reader.ReadToEnd();
                    Console.WriteLine(text);
                    reader.Close();
                    dataStream.Close();
                    response.Close();
                    responseString = text;
                }
            }
            catch (Exception ex)
            {
                responseString = "";
                Console.WriteLine(ex);
                debugLogger.Error("RFIDManager:getStudentList error:" + ex);
                errorLogger.Error("RFIDManager:getStudentList error:" + ex);
            }

            // An empty body is treated the same as a failed request.
            if (responseString == "")
            {
                return null;
            }
            else
            {
                try
                {
                    // recordset itself may be null, which StartClass reports as a failed student
                    // fetch.
                    GetStudentByClassidResponse studentList = JsonConvert.DeserializeObject<GetStudentByClassidResponse>(responseString);
                    if (studentList != null)
                    {
                        return studentList.recordset;
                    }
                    else
                    {
                        debugLogger.Debug("RFIDManager:GetStudentByClassidResponse DeserializeObject is return null");
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    debugLogger.Error("RFIDManager:getStudentList parse json error:" + ex);
                    errorLogger.Error("RFIDManager:getStudentList parse json error::" + ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns true only when the server replies with status 1; null arguments return false
        /// without sending a request.
        /// </summary>
        private bool postAnswer(JArray userContent, JObject qtiContent)
        {
            if (userContent == null || qtiContent == null)
            {
                debugLogger.Debug("RFIDManager:postAnswer userContent or qtiContent is null, return false");
                return false;
            }

            debugLogger.Debug("RFIDManager:postAnswer userContent:" + userContent.ToString() + " qtiContent:" + qtiContent.ToString());

            String responseString = "";

            try
            {
                // Both JSON texts are escaped with Uri.EscapeDataString and placed into
                // info={"userContent":[...],"qtiContent":{...}} using encoded quotes.
                String strUrl = mDomain + "api_dist/?q=json/ebag/datiqi/saveRecord&info={%22userContent%22:" + Uri.EscapeDataString(userContent.ToString()) + ",%22qtiContent%22:" + Uri.EscapeDataString(qtiContent.ToString()) + "}";
                // Quiz answers go to a different endpoint carrying only the first queued user's id
                // plus two fields from the question content; other users in the batch are not
                // sent. A missing or non-numeric instruction_id makes long.Parse throw, which the
                // catch turns into false.
                if (m_iQuestionType == RFIDManager.QUESTION_TYPE_QUIZ && userContent.Count() > 0)
                {
                    string useridQuiz = (string)userContent[0]["userid"];
                    string course_hour_publish_id = (string)qtiContent["course_hour_publish_id"];
                    long instruction_id = long.Parse((string)qtiContent["instruction_id"]);
                    strUrl = mDomain + "api_dist/?q=json/ebag/Iclass/Responder/studentRequest&info={\"userid\":\"" + useridQuiz + "\",\"course_hour_publish_id\":\"" + course_hour_publish_id + "\",\"instruction_id\":" + instruction_id.ToString() + "}";
                }


                debugLogger.Debug("RFIDManager:postAnswer url:" + strUrl);

                var req = WebRequest.Create(strUrl);

                req.Timeout = 10000; //10秒超时

                using (var response = req.GetResponse() as HttpWebResponse)
                {
                    var dataStream = response.GetResponseStream();
                    var reader = new StreamReader(dataStream);
                    string text = reader.ReadToEnd();
                    reader.Close();
                    dataStream.Close();
                    response.Close();
                    responseString = text;
                    debugLogger.Debug("RFIDManager:postAnswer str_response:" + responseString);
                }
            }
            catch (Exception ex)
            {
                responseString = "";
                Console.WriteLine(ex);
                debugLogger.Error("RFIDManager:postAnswer error:" + ex);
                errorLogger.Error("RFIDManager:postAnswer error:" + ex);
            }

            // An empty response covers both a failed request and an empty body.
            if (responseString == "")
            {
                debugLogger.Debug("RFIDManager:postAnswer response is empty");
                return false;
            }
            else
            {
                try
                {
                    PostAnswerResponse postAnswerResponse = JsonConvert.DeserializeObject<PostAnswerResponse>(responseString);
                    if (postAnswerResponse != null)
                    {
                        // Any status other than 1 counts as failure, so the post thread tries
                        // again.
                        if (postAnswerResponse.status == 1)
                        {
                            return true;
                        }
                        else
                        {
                            debugLogger.Debug("RFIDManager:PostAnswerResponse status is not ok");
                            return false;
                        }
                    }
                    else
                    {
                        debugLogger.Debug("RFIDManager:PostAnswerResponse DeserializeObject is return null");
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    debugLogger.Error("RFIDManager:postAnswer parse json error:" + ex);
                    errorLogger.Error("RFIDManager:postAnswer parse json error::" + ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Receiver callback. Message 1 is a disconnect, message 2 carries answer JSON in param2,
        /// and any other message is logged as an error. OnStatusChanged is raised directly on the
        /// calling thread, without the dispatcher step StartClass uses.
        /// </summary>
        public static void ProcessDelegate(int msg, int param1, string param2)
        {
            debugLogger.Debug("RFIDManager:ProcessDelegate msg:" + msg.ToString() + " param1:" + param1.ToString() + " param2:" + param2);

            switch (msg)
            {
                case 1:
                    debugLogger.Debug("设备已断开");
                    // Status 3 makes the next StartClass reconnect; StopClass then tears down the
                    // answer session and reading.
                    DeviceStatus = 3;
                    ErrorCode = RFIDManager.RFID_ERROR_DEVICEDISCONNECT;
                    ErrorMessage = "设备已断开";
                    debugLogger.Debug("RFIDManager:StartClass---DeviceStatus:" + DeviceStatus.ToString()
                                                + " ErrorCode:" + ErrorCode.ToString()
                                                + " ErrorMessage:" + ErrorMessage);
                    StatusChangedEvent(new RFIDStatusEventArgs(DeviceStatus, ErrorCode, ErrorMessage));
                    StopClass();
                    break;
                case 2:
                    debugLogger.Debug(param2);
                    // Keys that arrive outside an open question, or before the id map exists, are
                    // only logged.
                    if (m_bisAnswer == true && m_hashDeviceidWithUserid != null)
                    {
                        try
                        {
                            // Each callback can carry several entries, each with a clicker ID and
                            // a Key string.
                            RFIDData decodeData = JsonConvert.DeserializeObject<RFIDData>(param2);
                            if (decodeData != null)
                            {
                                if (decodeData.AnswerKey != null)
                                {
                                    foreach (RFIDAnswer ra in decodeData.AnswerKey)
                                    {
                                        EBagAnswer ebaItem = new EBagAnswer();
                                        // The Hashtable lookup uses the clicker id exactly as
                                        // delivered; an id not in the map yields a null Userid.
                                        ebaItem.Userid = (String)m_hashDeviceidWithUserid[ra.ID];
                                        // Filtering applies only when the question lists users; an
                                        // unlisted user is skipped and the rest of the batch
                                        // continues.
                                        if (m_jarrQuestionUsers != null &&
                                            m_jarrQuestionUsers.Count() > 0)
                                        {
                                            if (!checkUserInAnswserUsers(ebaItem.Userid, m_jarrQuestionUsers))
                                            {
                                                continue;
                                            }
                                        }
                                        ebaItem.Deviceid = ra.ID;
                                        switch (m_iQuestionType)
                                        {
                                            case QUESTION_TYPE_TRUEFALSE:
                                                // "V" becomes "T" and "X" becomes "F"; any other key
                                                // leaves Answer unset, but the entry is still
                                                // queued.
                                                if (ra.Key.Length <= 1 && (ra.Key == "V" || ra.Key == "X"))
                                                {
                                                    ebaItem.Answer = ra.Key.Replace("V", "T").Replace("X", "F");
                                                }                
                                                break;
                                            case QUESTION_TYPE_SINGLECHOICE:
                                                // "H" is removed, then only the first key is kept. A
                                                // lone "H" becomes an empty answer.
                                                if (ra.Key.Length > 1)
                                                {
                                                    ebaItem.Answer = new string(ra.Key.Replace("H", "").Take(1).ToArray());
                                                }
                                                else
                                                {
                                                    ebaItem.Answer = ra.Key.Replace("H", "");
                                                }   
                                                break;
                                            // Letters are sorted before "H" is removed, for
                                            // example "CAH" becomes "ACH" and then "AC".
                                            case QUESTION_TYPE_MULTICHOICE:
                                                //排序去掉H(可能数据来源没有用我们的应答器)
                                                ebaItem.Answer = sort(ra.Key).Replace("H", "");
                                                break;
                                            case QUESTION_TYPE_UNCERTAINCHOICE:
                                                //排序去掉H(可能数据来源没有用我们的应答器)
                                                ebaItem.Answer = sort(ra.Key).Replace("H", "");
                                                break;
                                            case QUESTION_TYPE_SORTING:
                                                // Order is kept for sorting questions, for example
                                                // "CBAH" becomes "CBA".
                                                ebaItem.Answer = ra.Key.Replace("H", "");
                                                break;
                                            //抢答器抢答
                                            case QUESTION_TYPE_QUIZ:
                                                // Only an "H" while no buzz has been taken is
                                                // accepted; Answer stays unset for quizzes. Any
                                                // other key, or any key after the first buzz,
                                                // returns from the callback, so later entries in the
                                                // same batch are not queued either.
                                                if (m_bFirstAnswer && ra.Key == "H")
                                                {
                                                    m_bFirstAnswer = false;
                                                }
                                                else
                                                {
                                                    //抢答一次后，停止答题
                                                    return;
                                                }
                                                break;
                                            //分组投票
                                            case QUESTION_TYPE_MULTIVOTE:
                                                //排序去掉H(可能数据来源没有用我们的应答器)
                                                ebaItem.Answer = sort(ra.Key).Replace("H", "");
                                                break;
                                            case QUESTION_TYPE_SINGLEVOTE:
                                                //去除开头的H
                                                ebaItem.Answer = ra.Key.Replace("H", "");
                                                //只取第一位
                                                if (ebaItem.Answer.Length > 1)
                                                {
                                                    ebaItem.Answer = ebaItem.Answer.Substring(0, 1);
                                                }
                                                break;
                                        }
                                        // Measured from StartAnswer, for example 3.25 seconds
                                        // later gives "3250"; fractional milliseconds keep their
                                        // decimals in the string.
                                        TimeSpan timeSpan = DateTime.Now - m_timeStartAnswer;
                                        ebaItem.Timelength = timeSpan.TotalMilliseconds.ToString();
                                        m_cqAnswerList.Enqueue(ebaItem);
                                        debugLogger.Debug("ProcessDelegate:answer:"+ebaItem.ToString());
                                    }
                                }
                                else
                                {
                                    debugLogger.Debug("ProcessDelegate:parse RFIDData's AnswerKey is null");
                                }
                            }
                            else
                            {
                                debugLogger.Debug("ProcessDelegate:parse RFIDData is null");
                            }
                        }
                        catch (Exception ex)
                        {
                            // A parse error discards the rest of the payload; entries queued
                            // before the exception stay queued.
                            Console.WriteLine(ex);
                            debugLogger.Error("ProcessDelegate:parse RFIDData error:" + ex);
                            errorLogger.Error("ProcessDelegate:parse RFIDData error::" + ex);
                        }
                    }
                    break;
                default:
                    // Unknown messages are logged to both logs and otherwise ignored.
                    debugLogger.Error("RFIDManager:ProcessDelegate error msg:" + msg.ToString() + " param1:" + param1.ToString() + " param2:" + param2);
                    errorLogger.Error("RFIDManager:ProcessDelegate error msg:" + msg.ToString() + " param1:" + param1.ToString() + " param2:" + param2);
                    break;
            }
            
        }

        /// <summary>
        /// Order-insensitive check: the counts must match and every web id must appear in the
        /// device list, so [A,B] against [B,A] is true and [A,B] against [A] is false. Both lists
        /// must be non-null; SetWhiteList calls this only after a successful read.
        /// </summary>
        private bool ContrastWhiteList(JArray webList, JArray deviceList)
        {
            if (webList.Count() == deviceList.Count())
            {
                foreach (JObject web in webList)
                {
                    string strWeb = web["DeviceID"].ToString();
                    bool equals = false;
                    foreach (JObject device in deviceList)
                    {
                        string strDevice = device["DeviceID"].ToString();
                        if (strWeb == strDevice)
                        {
                            equals = true;
                            break;
                        }
                    }
                    if (equals == false)
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the device-id-to-userid map with the same id conversion StartClass uses for the
        /// whitelist. Students with no clicker id are left out. For two students with the same
        /// converted id, the later one replaces the earlier one.
        /// </summary>
        private Hashtable parseStudentList()
        {
            if (StudentList == null)
            {
                return null;
            }

            // An empty list also yields null, so ProcessDelegate drops every key until a class
            // with students is started.
            if (StudentList.Count() == 0)
            {
                return null;
            }

            Hashtable hash = new Hashtable();
            foreach (StudentInfo si in StudentList)
            {
                if (si.datiqi_id != null && si.datiqi_id != "")
                {
                    string newdatiqi_id = si.datiqi_id;
                    if (newdatiqi_id.Length > 8)
                    {
                        try
                        {
                            newdatiqi_id = Convert.ToString(long.Parse(newdatiqi_id), 16).ToUpper().PadLeft(8, '0');
                        }
                        catch (Exception ex)
                        {
                            debugLogger.Error("RFIDManager:parseStudentList datiqi_id parse error:" + ex);
                            errorLogger.Error("RFIDManager:parseStudentList datiqi_id parse error:" + ex);
                        }
                    }
                    // The indexer assignment overwrites, so a repeated id maps to the last student
                    // with it.
                    hash[newdatiqi_id] = si.userid;
                }
            }

            return hash;
        }

        /// <summary>
        /// Linear scan with exact string equality against each element cast to string.
        /// </summary>
        private static bool checkUserInAnswserUsers(string userid, JArray users)
        {
            for (int i = 0; i < users.Count(); i++)
            {
                if (userid == (string)users[i])
                {
                    return true;
                }
            }
            return false;
        } 

        /// <summary>
        /// Null gives an empty string; each byte becomes two uppercase hex digits, for example 0x0A
        /// 0xFF gives "0AFF".
        /// </summary>
        public static String byteToHexStr(byte[] bytes)
        {
            string sb = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    sb += bytes[i].ToString("X2");
                }
            }
            return sb;
        }

        /// <summary>
        /// Spaces are removed, then each pair of hex digits becomes one byte, for example "12 AB"
        /// gives 0x12 0xAB; non-hex characters make Convert.ToByte throw.
        /// </summary>
        static byte[] StrToToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }

        /// <summary>
        /// Element-by-element comparison; here it is used only on the two 8-byte parameter slices.
        /// </summary>
        private bool ByteArrayEquals(byte[] b1, byte[] b2)
        {
            if (b1.Length != b2.Length)
            {
                return false;
            }

            if (b1 == null || b2 == null)
            {
                return false;
            }

            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sorts characters by their code values, for example "CBA" becomes "ABC", with uppercase
        /// letters before lowercase ones.
        /// </summary>
        private static string sort(string answer)
        {
            char[] chars = answer.ToCharArray();
            System.Array.Sort(chars);
            return new string(chars);
        }
    }
}
