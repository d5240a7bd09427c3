using System;

namespace GalvaTor.Common.Utils.Config
{
    /// <summary>
    /// 录制信息
    /// </summary>
    [Serializable]
    public class RecordInfo
    {
        /// <summary>
        /// 帧数
        /// </summary>
        public int fps { get; set; }
        /// <summary>
        /// 码率
        /// </summary>
        public double bitrate { get; set; }
        /// <summary>
        /// 视频 x轴
        /// </summary>
        public int x { get; set; }
        /// <summary>
        /// 视频 y轴
        /// </summary>
        public int y { get; set; }
        /// <summary>
        /// 宽度
        /// </summary>
        public int width { get; set; }
        /// <summary>
        /// 高度
        /// </summary>
        public int heigth { get; set; }
        /// <summary>
        /// 输入音源
        /// </summary>
        public int input_audio { get; set; }
        /// <summary>
        /// 输出音源
        /// </summary>
        public int output_audio { get; set; }
        /// <summary>
        /// 视频输出路径
        /// </summary>
        public string path { get; set; }
    }
}
