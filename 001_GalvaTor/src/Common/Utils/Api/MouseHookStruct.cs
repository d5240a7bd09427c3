/*
 * Plain structs holding a mouse hook's point, window handle, hit-test code and extra info.
 */
namespace GalvaTor.Common.Utils.Api
{
    public struct MouseHookStruct
    {
        public PointStruct Point;
        public int WindowHandle;
        public int HitTestCode;
        public int ExtraInfo;
    }

    public struct PointStruct
    {
        public int X;
        public int Y;
    }
}
