/*
 * Image editor handle positions: none, center, four edges and four corners.
 */
namespace GalvaTor.Common.ObjectPlug.ImageEditor.Common
{
    internal enum HandlePosition
    {
        None,
        Center,
        Left,
        Top,
        Right,
        Bottom,
        LeftTop,
        RightTop,
        LeftBottom,
        RightBottom,
    }
}
