using System.Drawing;

namespace CourseTray.Properties
{
    /// <summary>
    /// The tray's icons, embedded from Properties/*.ico.
    /// </summary>
    internal static class Resources
    {
        internal static Icon CourseTray => Load("CourseTray");

        internal static Icon start => Load("start");

        internal static Icon stop => Load("stop");

        private static Icon Load(string name)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("CourseTray.Properties." + name + ".ico"))
            {
                return new Icon(stream);
            }
        }
    }
}
