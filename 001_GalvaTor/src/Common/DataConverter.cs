using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GalvaTor.Common
{
    /// <summary>
    /// Conversions the ink engine and the controls share: images from paths, casts, angles and
    /// element bounds.
    /// </summary>
    public static class DataConverter
    {
        /// <summary>
        /// An image from a pack URI, a web address or a file; null when path is empty.
        /// </summary>
        public static BitmapImage LoadImage(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Pack URIs are written with backslashes in places.
            if (path.StartsWith("pack:") || path.StartsWith("/"))
            {
                path = path.Replace('\\', '/');
            }
            return new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
        }

        public static T FormatObj<T>(object obj)
        {
            return (T)obj;
        }

        /// <summary>
        /// The angle in degrees, clockwise on screen, that turns last into now around center.
        /// </summary>
        public static double GetAngle(Point last, Point now, Point center)
        {
            return Vector.AngleBetween(last - center, now - center);
        }

        /// <summary>
        /// element's bounds in parent's coordinates.
        /// </summary>
        public static Rect GetEleRectToParent(FrameworkElement element, Visual parent)
        {
            return element.TransformToAncestor(parent)
                .TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
        }
    }
}
