namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    /// <summary>
    /// Every property is settable so that a saved state can be written back. Datas is a raw byte
    /// array, which Newtonsoft.Json writes out as a base64 string and reads back from one.
    /// </summary>
    public interface IObjectControlInfo
    {
        /// <summary>
        /// 资源地址
        /// </summary>
        string ResSourcePath { get; set; }

        /// <summary>
        /// 是否全屏
        /// </summary>
        bool IsFullScreen { get; set; }

        /// <summary>
        /// 图片资源封面
        /// </summary>
        string ResCoverPath { get; set; }

        /// <summary>
        /// 原始文件名
        /// </summary>
        string FileOriginName { get; set; }

        /// <summary>
        /// 音量
        /// </summary>
        int Volume { get; set; }

        /// <summary>
        /// 时长
        /// </summary>
        int Duration { get; set; }

        /// <summary>
        /// 亮度
        /// </summary>
        int Bright { get; set; }

        /// <summary>
        /// 对比度
        /// </summary>
        int Contrast { get; set; }

        /// <summary>
        /// 单页显示
        /// </summary>
        bool IsSinglePage { get; set; }

        /// <summary>
        /// 当前页
        /// </summary>
        int CurrentPage { get; set; }

        /// <summary>
        /// 显示热点
        /// </summary>
        int ShowHotspace { get; set; }

        /// <summary>
        /// 通读
        /// </summary>
        bool IsReadThrough { get; set; }

        /// <summary>
        /// 二进制数据
        /// </summary>
        byte[] Datas { get; set; }
    }
}
