/*
 * Ink object. InkInfo is serialized, while the WPF DynamicRenderer and StrokeVisual are excluded
 * from Newtonsoft.Json output by JsonIgnore.
 */
using GalvaTor.Common.IPlug.Bases;
using Newtonsoft.Json;
using System.Windows.Input.StylusPlugIns;

namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    /// <summary>
    /// 图形笔迹接口
    /// </summary>
    public interface IObjectInk : IObject
    {
        IObjectInkInfo InkInfo { get; }
        [JsonIgnore]
        DynamicRenderer DynamicRenderer { get;}
        [JsonIgnore]
        StrokeVisual StrokeVisual { get; }
    }
}
