using System.Drawing;
using System.IO;
using System.Reflection;

namespace CourseToolBar.Properties
{
    /// <summary>
    /// The toolbar's images and praise sounds, embedded from Properties/Resources/ (the csproj
    /// names each CourseToolBar.Properties.Resources.&lt;file&gt;).
    /// </summary>
    internal static class Resources
    {
        private static Stream Open(string file)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("CourseToolBar.Properties.Resources." + file);
        }

        private static Bitmap Image(string name)
        {
            return new Bitmap(Open(name + ".png"));
        }

        internal static Bitmap btn_down => Image("btn_down");
        internal static Bitmap btn_minus => Image("btn_minus");
        internal static Bitmap btn_side_left => Image("btn_side_left");
        internal static Bitmap btn_side_right => Image("btn_side_right");
        internal static Bitmap praise_good => Image("praise_good");
        internal static Bitmap praise_positive => Image("praise_positive");
        internal static Bitmap praise_cooperate => Image("praise_cooperate");

        // Embedded resources open as UnmanagedMemoryStream, what SoundPlayer.Stream takes.
        internal static UnmanagedMemoryStream good => (UnmanagedMemoryStream)Open("good.wav");
        internal static UnmanagedMemoryStream positive => (UnmanagedMemoryStream)Open("positive.wav");
        internal static UnmanagedMemoryStream cooperate => (UnmanagedMemoryStream)Open("cooperate.wav");
    }
}
