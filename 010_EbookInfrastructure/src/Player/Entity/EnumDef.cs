namespace Ebook.Infrastructure.Player.Entity
{
    /// <summary>
    /// 页面展现模式
    /// </summary>
    public enum ViewMode
    {
        /// <summary>
        /// 阅读模式：单页
        /// </summary>
        Single,
        /// <summary>
        /// 阅读模式：双页
        /// </summary>
        Double
    }

    /// <summary>
    /// 当前音频播放器的状态
    /// </summary>
    public enum PlayerState
    {
        /// <summary>
        /// 停止状态
        /// </summary>
        Stopped,
        /// <summary>
        /// 暂停状态
        /// </summary>
        Paused,
        /// <summary>
        /// 播放状态
        /// </summary>
        Playing,
    }

    /// <summary>
    /// Which side of a double-page spread a page is on; None for single view.
    /// </summary>
    public enum PageType
    {
        None,
        Left,
        Right
    }

    /// <summary>
    /// 播放音频的类型
    /// </summary>
    public enum AudioType
    {
        /// <summary>
        /// 常规音频区域的播放状态
        /// </summary>
        Normal,
        /// <summary>
        /// 通读音频区域
        /// </summary>
        ReadThrough,
        /// <summary>
        /// 点读音频区域
        /// </summary>
        ReadAfter
    }

    /// <summary>
    /// 错误分类
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// 未知错误
        /// </summary>
        Unkown,
        /// <summary>
        /// 课本加载错误
        /// </summary>
        BookLoadErr,
        /// <summary>
        /// 音频文件错误
        /// </summary>
        AudioFileErr,
        /// <summary>
        /// 音频设备错误
        /// </summary>
        AudioDeviceErr,
    }

    /// <summary>
    /// 返回给调用方的结果
    /// </summary>
    public enum EPResult
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknwon = -1,
        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        #region 失败

        /// <summary>
        /// 源文件不存在
        /// </summary>
        FileNotExist = 100,
        /// <summary>
        /// 源文件格式错误（无法转为对象）
        /// </summary>
        ParseError = 101,
        /// <summary>
        /// 源文件过期
        /// </summary>
        OutDateError = 102,
        /// <summary>
        /// 当前章节不存在
        /// </summary>
        ChapterError = 103,
        #endregion
    }
    /// <summary>
    /// Turn page type.
    /// </summary>
    public enum TurnPageType
    {
       /// <summary>
       /// Numeric values are set explicitly, so the order of members does not change them.
       /// </summary>
       SinglePage =0,
       DoublePage=1,
    }
}
