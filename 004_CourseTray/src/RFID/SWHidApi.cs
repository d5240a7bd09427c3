using System;
using System.Runtime.InteropServices;

namespace RFID
{
    /// <summary>
    /// P/Invoke bindings to SWHidApi.dll for the USB card reader; the DLL must sit beside the
    /// process or on the search path, or the first call throws DllNotFoundException.
    /// </summary>
    public class SWHidApi
    {
        //回调函数原型 ，用户在主线程创建回调函数，将回调函数的函数指针传递给动态链接库

        //Unity 使用时请加上 [AOT.MonoPInvokeCallback(typeof(CallbackDelegate))] 否则会报错导致unity崩溃
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackDelegate(int msg, int param1, String param2);
        /// <summary>
        /// DLL初始化，程序退出时调用，释放资源
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_DllInt")]
        public static extern void SWHid_DllInt();
        /// <summary>
        /// 扫描设备
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_GetUsbCount")]
        public static extern int SWHid_GetUsbCount();
        /// <summary>
        ///  获得设备信息 21字节。
        /// </summary>
        /// <param name="iIndex"> 设备的数组序列号</param>
        /// <param name="pucDeviceInfo">返回的设备信息，21字节大小的长度</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_GetUsbInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_GetUsbInfo(UInt16 iIndex, byte[] pucDeviceInfo);
        /// <summary>
        /// 打开usb设备
        /// </summary>
        /// <param name="iIndex">设备的数组序列号</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_OpenDevice", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_OpenDevice(UInt16 iIndex);
        /// <summary>
        /// 关闭已打开设备
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_CloseDevice")]
        public static extern void SWHid_CloseDevice();
        /// <summary>
        /// Several entries here declare no calling convention, so they use the platform default
        /// rather than Cdecl.
        /// </summary>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_RebootDevice")]
        public static extern bool SWHid_RebootDevice();
        /// <summary>
        /// 启动自动刷卡 ，刷卡时返回  视为终端应答类型
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_StartRead")]
        public static extern bool SWHid_StartRead();
        /// <summary>
        /// 停止自动刷卡
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_StopRead")]
        public static extern bool SWHid_StopRead();
        /// <summary>
        /// 停止应答刷卡 应答刷卡指在收到终端发送的0x71命令之后开始刷卡
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_StopAnswerRead")]
        public static extern bool SWHid_StopAnswerRead();
        /// <summary>
        /// 启动应答刷卡 应答刷卡指在收到终端发送的0x71命令之后开始刷卡
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_StartAnswerRead")]
        public static extern bool SWHid_StartAnswerRead();
        /// <summary>
        /// 停止考勤刷卡 考勤刷即持续考勤刷卡
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_StopAttenceRead")]
        public static extern bool SWHid_StopAttenceRead();
        /// <summary>
        /// 启动考勤刷卡 考勤刷卡即持续考勤刷卡
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_StartAttenceRead")]
        public static extern bool SWHid_StartAttenceRead();
        /// <summary>
        /// 停止进出校刷卡,进出校刷卡即持续刷卡
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_StopInOutRead")]
        public static extern bool SWHid_StopInOutRead();
        /// <summary>
        /// 启动进出校刷卡,进出校刷卡即持续刷卡
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_StartInOutRead")]
        public static extern bool SWHid_StartInOutRead();
        /// <summary>
        /// 获得设备系统信息
        /// </summary>
        /// <param name="pucSystemInfo">返回20长度的系统信息</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_GetDeviceSystemInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_GetDeviceSystemInfo(byte[] pucSystemInfo);
        /// <summary>
        /// 读设备参数配置
        /// </summary>
        /// <param name="pucDeviceType">返回设备的类型</param>
        /// <param name="pucDeviceParam">返回设备的参数</param>
        /// <param name="ucParamLength">将pucDeviceParam的长度传入，函数内部有合法性判断</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_ReadDeviceParam", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_ReadDeviceParam(out byte pucDeviceType, byte[] pucDeviceParam, byte ucParamLength);
        /// <summary>
        /// 设置设备参数配置
        /// </summary>
        /// <param name="pucDeviceType">设置模块类型</param>
        /// <param name="pucDeviceParam">设置设备的参数</param>
        /// <param name="ucParamLength">每个模块设守参数设置字节固定 考勤机16 FS303考勤刷8</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_SetDeviceParam", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_SetDeviceParam(byte pucDeviceType,byte[] pucDeviceParam, byte ucParamLength);
        /// <summary>
        /// 设置为默认参数
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_DefaultDeviceParam")]
        public static extern bool SWHid_DefaultDeviceParam();
        /// <summary>
        /// 开启网络参数配置生效。
        /// 当配置完网络配置的参数后，需要开启这个函数使配置生效，
        /// 开启后，读卡器会加电重启，开启是否加回相应 ，
        /// 注意 配置完模块参数后，需要运行这个函数
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_EnableDeviceNetParam")]
        public static extern bool SWHid_EnableDeviceNetParam();
        /// <summary>
        /// 读取设备网络参数
        /// </summary>
        /// <param name="pucDeviceType">返回读取的设备类型信息</param>
        /// <param name="pucDeviceNetParam">返回读取的设备网络参数</param>
        /// <param name="ucParamLength">传入 pucDeviceNetParam的长度 1024</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_ReadDeviceNetParam", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_ReadDeviceNetParam(out byte pucDeviceType, byte[] pucDeviceNetParam, byte ucParamLength);
        /// <summary>
        /// 设置网络参数 设置后需开启
        /// 
        /// 设置完网络配置的参数后，需要运行 SWHid_EnableDeviceNetParam 函数使配置生效，开启后，读卡器会加电重启，开启是否加回相应。
        /// 
        /// 此接口在设置完读卡器相关参数后需要运行 SWHid_EnableDeviceNetParam 函数使配置生效
        /// 
        /// 若未生效可断电重启
        /// </summary>
        /// <param name="pucDeviceType">模块类型，用户需在读取网络参数后分析回传参数模块类型配置网络参数</param>
        /// <param name="pucDeviceNetParam">设置网络参数</param>
        /// <param name="ucParamLength">当设置的模块地址为90或91时，uclength=115,其他设置为19。模块参数长度在SWHidAPI.dll中设置</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_SetDeviceNetParam", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_SetDeviceNetParam(byte pucDeviceType, byte[] pucDeviceNetParam,byte ucParamLength);
        /// <summary>
        /// 设置为默认参数
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_DefaultDeviceNetParam")]
        public static extern bool SWHid_DefaultDeviceNetParam();
        /// <summary>
        /// 读网络设备的MAC
        /// </summary>
        /// <param name="pucDeviceNetMac">返回获取的MAC,长度为6</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_ReadDeviceNetMac", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_ReadDeviceNetMac(byte[] pucDeviceNetMac);
        /// <summary>
        /// 设置网络设备的MAC,需要重启或读取网络参数后生效
        /// </summary>
        /// <param name="pucDeviceNetMac">设置的MAC 长度固定为6</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_SetDeviceNetMac", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_SetDeviceNetMac(byte[] pucDeviceNetMac);
        /// <summary>
        /// 固件升级
        /// </summary>
        /// <param name="iUpgradeDataLength">设置升级包数据</param>
        /// <param name="iDataPackNumber"> 升级包数</param>
        /// <param name="pucUpgradeData">设置升级包数据</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_UpgradeDevData", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_UpgradeDevData(UInt32 iUpgradeDataLength, UInt32 iDataPackNumber,byte[] pucUpgradeData);
        /// <summary>
        ///  固件升级数据，升级后请调用这个函数 用来重新启动
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_UpgradeDevEnd")]
        public static extern bool SWHid_UpgradeDevEnd();
        /// <summary>
        ///  读取设备时间 
        /// </summary>
        /// <param name="pucDeviceTime">返回读取的时间，长度固定为7 2016-11-02 15:12:12存放为 0x0d 0x00 0x02 0x01 0x0f 0x0C 0x10</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_ReadDeviceTime", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_ReadDeviceTime(byte[] pucDeviceTime);
        /// <summary>
        /// 设置系统时间
        /// </summary>
        /// <param name="pucDeviceTime">要设置的时间，长度固定为7 2016-11-02 15:12:12存放为 0x0d 0x00 0x02 0x01 0x0f 0x0C 0x10</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_SetDeviceTime", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_SetDeviceTime(byte[] pucDeviceTime);
        /// <summary>
        /// 读终端白名单 (2.0模式下使用 1.0模式下不要使用)
        /// </summary>
        /// <param name="pucWhiteList">返回获取的白名单，pucWhiteList空间需要预先分配，要获取的白名单全大小为 ： piWhiteListNum * 4 + 1</param>
        /// <param name="piWhiteListNum">返回获取到配置参数的个数</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_ReadWhiteList", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_ReadWhiteList(byte[] pucWhiteList, out UInt16 piWhiteListNum);
        /// <summary>
        /// 写白名单(2.0模式下使用 1.0模式下不要使用)
        /// </summary>
        /// <param name="pucWhiteList">设置ucWhiteListNum个白名单数据,传入的数据非常重要：所有小于10的数字 需要在前补0 所有如<数字+数组> 需要传入2个字节</param>
        /// <param name="iWhiteListNum">传入的终端个数*4的长度。例如：传入的一个数字是1,那这个值为 1*4 = 4</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_WriteWhiteList", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_WriteWhiteList(byte[] pucWhiteList, UInt16 iWhiteListNum);
        /// <summary>
        /// 删除所有的白名单数据
        /// 此函数本质是调用写白名单接口写入0x00,清空读卡器白名单继续，不匹配的终端设备号的终端设备包无法连接服务器。
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_DeleteAllWhiteList")]
        public static extern bool SWHid_DeleteAllWhiteList();
        /// <summary>
        /// 删除一个白名单
        /// </summary>
        /// <param name="pucWhiteList">删除的白名单号</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_DeleteOneWhiteList", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHid_DeleteOneWhiteList(byte[] pucWhiteList);
        /// <summary>
        /// 获取本地缓存个数
        /// </summary>
        /// <param name="piDevCacheCount">返回设备缓存的条数</param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWCom_GetDevCacheCount", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWCom_GetDevCacheCount(out ushort piDevCacheCount);
        /// <summary>
        /// 获取本地缓存数据
        /// 参数
        /// pucDevJsonCache 返回json格式的缓存数据 ，具体长度使用下面的获取的 piDevCacheLength 的长度
        /// piDevCacheLength 返回数据缓存的长度
        /// </summary>
        /// <param name="pucDevJsonCache"></param>
        /// <param name="piDevCacheLength"></param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHID_GetDevCache", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SWHID_GetDevCache(byte[] pucDevJsonCache, out ushort piDevCacheLength);
        /// <summary>
        /// 删除本地缓存中消息
        /// </summary>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHID_DelDevCacheCount")]
        public static extern bool SWHID_DelDevCacheCount();
        /// <summary>
        /// Callback setup and teardown; the name ordering suggests initialise, set the address,
        /// then start the receive thread.
        /// </summary>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_InitCallBack")]
        public static extern bool SWHid_InitCallBack();

        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_ReleaseCallBack")]
        public static extern bool SWHid_ReleaseCallBack();
        /// <summary>
        /// 输出消息时的线程函数指针
        /// </summary>
        /// <param name="pfAddr"></param>
        /// <returns></returns>
        [DllImport("SWHidApi.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWHid_SetCallbackAddrWithJsonNoSort", SetLastError = false, ExactSpelling = false)]
        internal static extern int SWHid_SetCallbackAddrWithJsonNoSort(CallbackDelegate pfAddr);

        /// <summary>
        /// Starts the DLL thread that delivers messages through the registered callback.
        /// </summary>
        [DllImport("SWHidApi.dll", EntryPoint = "SWHid_StartRecvThread")]
        public static extern bool SWHid_StartRecvThread();

    }
}
