namespace CourseTray.HWPad.Entity
{
    /// <summary>
    /// Network card entry read from the local service; all fields stay as strings.
    /// </summary>
    public class NetCardInfo
    {
        /// <summary>
        /// 网卡Mac地址
        /// </summary>
        public string Mac { get; set; }

        /// <summary>
        /// 网卡IP地址
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 网卡权重
        /// </summary>
        public string Weight { get; set; }
    }
}
