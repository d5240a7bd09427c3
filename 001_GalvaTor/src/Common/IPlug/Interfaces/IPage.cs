using GalvaTor.Common.IPlug.Interfaces.Object;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
namespace GalvaTor.Common.IPlug.Interfaces
{
    /// <summary>
    /// 当页面加载完成时委托
    /// </summary>
    /// <param name="page"></param>
    public delegate void LoadPageComplete(IPage page);
    /// <summary>
    /// 页面接口
    /// </summary>
    public interface IPage : IWork, IDisposable
    {
        /// <summary>
        /// 当页面加载完成时触发事件
        /// </summary>
        event LoadPageComplete LoadPageCompleteEvent;
        /// <summary>
        /// 页面信息
        /// </summary>
        IPageInfo PageInfo { get; }
        /// <summary>
        /// 对象列表
        /// </summary>
        [JsonIgnore]
        List<IObject> ObjectList { get; }
        /// <summary>
        /// 页面界面
        /// </summary>
        [JsonIgnore]
        FrameworkElement UIElement { get; }
        /// <summary>
        /// 添加对象
        /// </summary>
        /// <param name="object">对象</param>
        /// <param name="isSelect">是否选择对象</param>
        /// <param name="isChangeMode">是否切换到选择模式</param>
        void Add(IObject @object, bool isSelect, bool isChangeMode = true);
        /// <summary>
        /// 异步添加对象
        /// </summary>
        /// <param name="object">对象</param>
        /// <param name="isSelect">是否选择对象</param>
        /// <param name="addCompelete">添加完成时动作</param>
        void BeginAdd(IObject @object, bool isSelect, Action addCompelete, bool isChangeMode = true);
        /// <summary>
        /// 添加多个对象
        /// </summary>
        /// <param name="objects">对象列表</param>
        /// <param name="isSelect">是否选择对象</param>
        void AddRange(List<IObject> objects, bool isSelect);
        /// <summary>
        /// 异步添加多个对象
        /// </summary>
        /// <param name="objects">对象列表</param>
        /// <param name="isSelect">是否选择对象</param>
        /// <param name="addCompelete">添加完成动作</param>
        void BeginAddRange(List<IObject> objects, bool isSelect, Action addCompelete);
        /// <summary>
        /// 插入对象
        /// </summary>
        /// <param name="index">索引</param>
        /// <param name="object">对象</param>
        void Insert(int index, IObject @object);
        /// <summary>
        /// 移除对象
        /// </summary>
        /// <param name="object">对象</param>
        void Remove(IObject @object);
        /// <summary>
        /// 移除多个对象
        /// </summary>
        /// <param name="objects">对象列表</param>
        void RemoveRange(List<IObject> objects);
        /// <summary>
        /// 清除对象
        /// </summary>
        void Clear();
        /// <summary>
        /// 刷新页面
        /// </summary>
        void InvalidateMeasure();
        /// <summary>
        /// 排序
        /// </summary>
        void Sort();

        /// <summary>
        /// Page-wide selection switch. IObjectDraggable has a settable flag of the same name for
        /// each object, so both may need checking before an object can be selected.
        /// </summary>
        bool CanSelected { get; set; }
    }
}
