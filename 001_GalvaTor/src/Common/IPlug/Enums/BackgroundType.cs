/*
 * Page background kind: None is zero, followed by Image and Color.
 */
namespace GalvaTor.Common.IPlug.Enums
{
    public enum BackgroundType
    {
        None = 0,
        Image,
        Color
    }
}
