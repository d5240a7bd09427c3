/*
 * Shape of an image crop region: rectangle or ellipse.
 */
namespace GalvaTor.Common.ObjectPlug.ImageEditor.Common
{
    public enum ImageCropShape
    {
        Rectangle,
        Ellipse
    }
}
