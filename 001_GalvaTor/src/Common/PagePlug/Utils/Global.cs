using System.Windows.Media;

namespace GalvaTor.Common.PagePlug.Utils
{
    /// <summary>
    /// Colours the pages share.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// A page's background when it sets none: white all but see-through, as the windows'
        /// own, so the page lies over the screen and still takes the pen.
        /// </summary>
        public static Color PageBackColor = Color.FromArgb(1, 255, 255, 255);

        public static Color WhiteColor = Colors.White;
    }
}
