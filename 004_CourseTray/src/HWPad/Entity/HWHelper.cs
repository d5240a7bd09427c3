using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.CompilerServices;
using CourseTray.Utils;

namespace CourseTray.HWPad.Entity
{
    /// <summary>
    /// Signatures for the pad connection, key-answer and pen-point events.
    /// </summary>
    public delegate void OnConnectStatusEventHandler(string deviceMac, ConnectStatus status);
    public delegate void OnAnswerResultEventHandler(string deviceMac, List<KeyPressType> keyType);
    public delegate void OnPenDataEventHandler(string deviceMac, int x, int y, int preasure, PenStatusEnum penStatus);

    /// <summary>
    /// Lifecycle that pads and managers share; an empty mac means the call applies to all devices.
    /// </summary>
    internal interface IHWBase
    {
        /// <summary>
        /// 设置白名单
        /// </summary>
        /// <param name="infoList"></param>
        void SetWhiteList(List<HWDeviceInfo> infoList);

        /// <summary>
        /// 启动服务
        /// </summary>
        bool Start();

        /// <summary>
        /// 启动连接 （用于Dopod连接，和“更新课堂”操作）
        /// </summary>
        bool StartConnect(string ip = "");

        /// <summary>
        /// 停止应答 
        /// </summary>
        void StopAnswer(string mac = "");

        /// <summary>
        /// 结束应答答题，清除所有内存答案
        /// </summary>
        void EndAnswer(string mac = "");

        /// <summary>
        /// 停止服务
        /// </summary>
        void Stop();
    }

    /// <summary>
    /// 手写设备用接口
    /// </summary>
    internal interface IHandWritingPad : IHWBase
    {
        event OnConnectStatusEventHandler
                               OnConnectStatus;
        event OnAnswerResultEventHandler    
                               OnAnswerResult;
        event OnPenDataEventHandler
                               OnPenData;

        /// <summary>
        /// 初始化
        /// </summary>
        void Init();

        /// <summary>
        /// 开始应答
        /// </summary>
        /// <param name="type">应答题目类型</param>
        /// <param name="mac">设备名</param>
        bool StartAnswer(TopicType type, string mac = "");
    }

    /// <summary>
    /// 应答管理器接口
    /// </summary>
    internal interface IPadManager : IHWBase
    {
        /// <summary>
        /// The pad that this manager drives.
        /// </summary>
        IHandWritingPad m_handWritingPad { get; set; }

        /// <summary>
        /// 开始应答
        /// </summary>
        /// <param name="cmdContent">应答命令</param>
        /// <param name="domain">应答提交site</param>
        /// <param name="isAnswering">是否正在应答</param>
        bool StartAnswer(StartAnswerCmdContent cmdContent, string domain, bool isAnswering = false);

        /// <summary>
        /// 重置应答内容列表
        /// </summary>
        void ResetPadAnswerContentList();

        bool m_IsAnsweringQuestion { get; set; }
    }
}
