/*
 * Menu event kind. None is zero; the rest cover adding, removing, showing and hiding windows, plus
 * ink mode changes.
 */
namespace GalvaTor.Common.IPlug.Enums
{
    public enum MenuDataType
    {
        None = 0,
        AddWindow,
        RemoveWindow,
        ShowWindow,
        HideWindow,
        InkModeChange
    }
}
