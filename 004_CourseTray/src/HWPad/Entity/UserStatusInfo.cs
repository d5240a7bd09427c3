using System;

namespace CourseTray.HWPad.Entity
{
    /// <summary>
    /// Per-student submission entry, serialized as-is into the updatePadStatus list.
    /// </summary>
    public class UserStatusInfo
    {

        /// <summary>
        /// 学生ID
        /// </summary>
        public string user_id { get; set; }

        /// <summary>
        /// 应答ID
        /// </summary>
        public Int64 command_id { get; set; }
    }
}
