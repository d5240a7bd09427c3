using System.Collections.Generic;

namespace CourseTray.HWPad.Entity
{
    /// <summary>
    /// A pad bound to a student of the class, from device/getDeviceListByClassId; deviceType is
    /// an HWPadType.
    /// </summary>
    public class StudentDeviceInfo
    {
        public string userId { get; set; }

        public string classId { get; set; }

        public string deviceMac { get; set; }

        public int deviceType { get; set; }
    }

    /// <summary>
    /// Reply of device/getDeviceListByClassId.
    /// </summary>
    public class GetDeviceListResponse
    {
        public DeviceListData data { get; set; }

        public class DeviceListData
        {
            public List<StudentDeviceInfo> result { get; set; }
        }
    }
}
