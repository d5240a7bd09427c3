/*
 * Start or stop state; Unknow is zero, so a default value reads as unknown.
 */
namespace GalvaTor.Common.IPlug.Enums
{
    public enum DoStatus
    {
        Unknow = 0,
        Start,
        Stop
    }
}
