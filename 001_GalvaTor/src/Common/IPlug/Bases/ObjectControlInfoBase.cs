/*
 * A property bag with setters only, implementing IObjectControlInfo. It holds a control object's
 * resource paths, display settings such as full screen, volume, brightness and contrast, its page
 * state and a byte array. It has no logic, so each value is whatever a caller assigned.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.IPlug.Bases {
    public class ObjectControlInfoBase : IObjectControlInfo {
        public string ResSourcePath { get; set; }

        public bool IsFullScreen { get; set; }

        public string ResCoverPath { get; set; }

        public string FileOriginName { get; set; }

        public int Volume { get; set; }

        public int Duration { get; set; }

        public int Bright { get; set; }

        public int Contrast { get; set; }

        public bool IsSinglePage { get; set; }

        public int CurrentPage { get; set; }

        public int ShowHotspace { get; set; }

        public bool IsReadThrough { get; set; }

        public byte[] Datas { get; set; }
    }
}
