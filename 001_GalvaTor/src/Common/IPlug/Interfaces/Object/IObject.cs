/*
 * A page object raises LoadObjectCompeleteEvent, exposes a WPF Visual and links back to its IPage.
 * It offers hit testing, bounds, hiding and showing, moving, rotation, scaling from edges and
 * corners, and selection. Start and stop come from IWork and disposal from IDisposable. JsonIgnore
 * members stay out of Newtonsoft.Json output, so the visual, page link, custom operations and
 * controller are not serialized.
 */
using GalvaTor.Common.IPlug.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    /// <summary>
    /// 当对象加载完成时委托
    /// </summary>
    /// <param name="object"></param>
    public delegate void LoadObjectCompelete(IObject @object);

    /// <summary>
    /// 图形接口
    /// </summary>
    public interface IObject : IWork, IDisposable
    {
        /// <summary>
        /// 当对象加载完成
        /// </summary>
        event LoadObjectCompelete LoadObjectCompeleteEvent;
        /// <summary>
        /// 对象类型
        /// </summary>
        ObjectType ObjectType { get; }
        /// <summary>
        /// 当前视觉图形
        /// </summary>
        [JsonIgnore]
        Visual Visual { get; }
        /// <summary>
        /// 当前所处页面
        /// </summary>
        [JsonIgnore]
        IPage CurrentPage { get; set; }
        /// <summary>
        /// 对象信息
        /// </summary>
        IInfo Info { get; }
        /// <summary>
        /// 可拖动操作
        /// </summary>
        IObjectDraggable Draggable { get; }
        /// <summary>
        /// 可编辑操作
        /// </summary>
        IObjectEditable Editable { get; }
        /// <summary>
        /// 自定义操作
        /// </summary>
        [JsonIgnore]
        List<IObjectOperate<IObjectOperateElement>> CustomOperate { get; }
        /// <summary>
        /// 操作控制器
        /// </summary>
        [JsonIgnore]
        IObjectController Controller { get; set; }

        bool IsHit(Point point);

        /// <summary>
        /// Overload of IsHit that also takes an integer range alongside the point.
        /// </summary>
        bool IsHit(Point point, int range);

        Rect GetBounds();

        void Hide();

        void Show();

        void Move(Vector vector);

        void Rotate(double angle, Point centerPoint);

        /// <summary>
        /// Edge scaling takes a single-axis offset. Corner scaling below takes a two-axis Vector
        /// plus an isGeometric flag.
        /// </summary>
        void ScaleLeft(double offX);

        void ScaleTop(double offY);

        void ScaleRight(double offX);

        void ScaleBottom(double offY);

        void ScaleTopLeft(Vector vector, bool isGeometric);

        void ScaleTopRight(Vector vector, bool isGeometric);

        void ScaleBottomLeft(Vector vector, bool isGeometric);

        void ScaleBottomRight(Vector vector, bool isGeometric);

        void Select();

        void UnSelect();

    }
}
