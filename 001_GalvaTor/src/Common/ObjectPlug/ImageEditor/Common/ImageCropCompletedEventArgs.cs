/*
 * Carries a finished crop's rectangle and shape, both fixed in the constructor. They default to a
 * zero-sized Rect at the origin and Rectangle.
 */
using System.Windows;

namespace GalvaTor.Common.ObjectPlug.ImageEditor.Common
{
    public class ImageCropCompletedEventArgs
    {
        public Rect CropRect { get; }

        public ImageCropShape CropShape { get; }

        public ImageCropCompletedEventArgs(Rect cropRect = new Rect(), ImageCropShape cropShape = ImageCropShape.Rectangle)
        {
            CropRect = cropRect;

            CropShape = cropShape;
        }
    }
}
