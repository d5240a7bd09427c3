namespace CourseTray.HWPad.Entity
{
    /// <summary>
    /// Pad-to-student binding; UserId is matched against the users in a start command.
    /// </summary>
    public class HWDeviceInfo
    {
        /// <summary>
        /// 笔卡MAC地址
        /// </summary>
        public string DeviceMac { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        public string ClassId { get; set; }
    }
}
