/*
 * Page object backed by a WPF control. ControlInfo is serialized; ControlElement is excluded by
 * JsonIgnore.
 */
using Newtonsoft.Json;
using System.Windows;

namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    /// <summary>
    /// 图形控件接口
    /// </summary>
    public interface IObjectControl : IObject
    {
        IObjectControlInfo ControlInfo { get; }
        [JsonIgnore]
        FrameworkElement ControlElement { get;}
    }
}
