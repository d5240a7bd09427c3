using System.Collections.Generic;

namespace GalvaTor.Common.Utils.Config
{
    /// <summary>
    /// Root object of PlugConfig.xml and RecentlyUsedConfig.xml. Any list absent from the file
    /// stays null.
    /// </summary>
    public class Plugs
    {
        public List<Plug> PagePlugs { get; set; }
        public List<Plug> MenuPlugs { get; set; }
        public List<Plug> ObjectPlugs { get; set; }
    }
}
