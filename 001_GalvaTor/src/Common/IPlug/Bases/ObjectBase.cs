using System;
using System.Collections.Generic;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.IPlug.Enums;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Input.StylusPlugIns;

namespace GalvaTor.Common.IPlug.Bases {
    /// <summary>
    /// 所有Object的父类
    /// </summary>
    public abstract class ObjectBase : IObject {

        /// <summary>
        /// Object加载完成事件
        /// </summary>
        public event LoadObjectCompelete LoadObjectCompeleteEvent;

        /// <summary>
        /// 物件类型
        /// </summary>
        public abstract ObjectType ObjectType { get; }

        /// <summary>
        /// Object Container
        /// </summary>
        public abstract Visual Visual { get; }

        /// <summary>
        /// 物件信息
        /// </summary>
        public abstract IInfo Info { get; }

        /// <summary>
        /// 可拖拽信息
        /// </summary>
        public abstract IObjectDraggable Draggable { get; }

        /// <summary>
        /// 可编辑信息
        /// </summary>
        public abstract IObjectEditable Editable { get; }

        /// <summary>
        /// 自定义资源操作区域
        /// </summary>
        public abstract List<IObjectOperate<IObjectOperateElement>> CustomOperate { get; }

        /// <summary>
        /// 记录当前物件的资源控制层
        /// </summary>
        public IObjectController Controller { get; set; }

        /// <summary>
        /// 记录当前Object的页面实例
        /// </summary>
        public IPage CurrentPage { get; set; }

        /// <summary>
        /// 获取物件参数
        /// </summary>
        /// <returns>物件参数</returns>
        public abstract Rect GetBounds();

        /// <summary>
        /// 启动工作方法
        /// </summary>
        public abstract void StartWork();

        /// <summary>
        /// 启动工作方法
        /// 用于开始任务前的预准备
        /// </summary>
        /// <param name="workParam"></param>
        public abstract void StartWork(object workParam);

        /// <summary>
        /// 终止工作方法
        /// </summary>
        public abstract void StopWork();

        /// <summary>
        /// 终止工作方法
        /// 用于任务终止后的收尾
        /// </summary>
        public abstract void StopWork(object workParam);

        /// <summary>
        /// 是否点击到该物件
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public abstract bool IsHit(Point point);


        /// <summary>
        /// 命中物件的某一个范围
        /// 一般用于直线、曲线命中判断
        /// </summary>
        /// <param name="point"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public abstract bool IsHit(Point point, int range);

        /// <summary>
        /// 隐藏物件
        /// </summary>
        public abstract void Hide();

        /// <summary>
        ///   显示物件
        /// </summary>
        public abstract void Show();

        /// <summary>
        /// 物件移动
        /// 重载时需父级调用该方法
        /// </summary>
        /// <param name="vector">移动的向量</param>
        public virtual void Move(Vector vector) {
            // Overrides change the geometry first and then call this, so the page re-measures with
            // the new layout.
            NotifyPageMeasure();
        }

        /// <summary>
        /// 物件旋转
        /// 该方法在每次旋转操作中仅触发一次
        /// </summary>
        /// <param name="angle">旋转的角度</param>
        /// <param name="centerPoint">旋转的中心点</param>
        public abstract void Rotate(Double angle, Point centerPoint);

        /// <summary>
        /// Left端缩放物件
        /// 重载时需父级调用该方法
        /// </summary>
        /// <param name="offX">端点移动的偏移量 负数为减，正数为加</param>
        public virtual void ScaleLeft(Double offX) {
            NotifyPageMeasure();
        }

        /// <summary>
        /// Top端缩放物件
        /// 重载时需父级调用该方法
        /// </summary>
        /// <param name="offY">端点移动的偏移量  负数为减，正数为加</param>
        public virtual void ScaleTop(Double offY) {
            NotifyPageMeasure();
        }

        /// <summary>
        /// Right端缩放物件
        /// 重载时需父级调用该方法
        /// </summary>
        /// <param name="offX">端点移动的偏移量 负数为减，正数为加</param>
        public virtual void ScaleRight(Double offX) {
            NotifyPageMeasure();
        }

        /// <summary>
        /// Bottom端缩放物件
        /// 重载时需父级调用该方法
        /// </summary>
        /// <param name="offY">端点移动的偏移量 负数为减，正数为加</param>
        public virtual void ScaleBottom(Double offY) {
            NotifyPageMeasure();
        }

        /// <summary>
        /// TopLeft端缩放物件
        /// 重载时需父级调用该方法
        /// </summary>
        /// <param name="vector">端点移动的偏移量 (负数为减，正数为加)</param>
        /// <param name="isGeometric">是否按等比例缩放(为true：按向量的x值等比例缩放,为false：可以按向量x、y值单独缩放)</param>
        public virtual void ScaleTopLeft(Vector vector, Boolean isGeometric) {
            // Non-geometric corner scaling is split into two edge calls, which dispatch to the
            // subclass overrides. Top runs before left, and each applies its own minimum-size
            // check, so one axis can change while the other is refused. For geometric scaling this
            // base only re-measures, so subclasses must scale before calling it.
            if (!isGeometric) {
                ScaleTop(vector.Y);
                ScaleLeft(vector.X);
            }
            NotifyPageMeasure();
        }

        /// <summary>
        /// TopRight端缩放物件
        /// 重载时需父级调用该方法
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true：按向量的x值等比例缩放,为false：可以按向量x、y值单独缩放) </param>
        public virtual void ScaleTopRight(Vector vector, Boolean isGeometric) {
            // Same split as ScaleTopLeft: top first, then right.
            if (!isGeometric) {
                ScaleTop(vector.Y);
                ScaleRight(vector.X);
            }

            NotifyPageMeasure();
        }

        /// <summary>
        /// BottomLeft端缩放物件
        /// 重载时需父级调用该方法
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true：按向量的x值等比例缩放,为false：可以按向量x、y值单独缩放) </param>
        public virtual void ScaleBottomLeft(Vector vector, Boolean isGeometric) {
            // Same split as ScaleTopLeft: bottom first, then left.
            if (!isGeometric) {
                ScaleBottom(vector.Y);
                ScaleLeft(vector.X);
            }

            NotifyPageMeasure();
        }

        /// <summary>
        /// BottomRight端缩放物件
        /// 重载时需父级调用该方法
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true：按向量的x值等比例缩放,为false：可以按向量x、y值单独缩放)</param>
        public virtual void ScaleBottomRight(Vector vector, Boolean isGeometric) {
            // Same split as ScaleTopLeft: bottom first, then right.
            if (!isGeometric) {
                ScaleBottom(vector.Y);
                ScaleRight(vector.X);
            }
            NotifyPageMeasure();
        }

        /// <summary>
        /// 选中某一物件
        /// 处理仅被选中某一物件的情况
        /// </summary>
        public abstract void Select();

        /// <summary>
        /// 取消选中某一物件
        /// 取消某一物件的选中状态
        /// </summary>
        public abstract void UnSelect();

        /// <summary>
        /// 物件加载完成后应该调用的方法
        /// </summary>
        /// <remarks>
        /// 对stroke或者其他可以观测其加载状态的物件调用该方法，其他物件欲观测其资源是否加载完成，那么调用该方法
        /// </remarks>
        protected virtual void OnObjectLoadComplete() {
            // Subclasses call this once their content has finished loading. ObjectInkBase calls it
            // when its StrokeVisual finishes drawing.
            if (LoadObjectCompeleteEvent != null) {
                LoadObjectCompeleteEvent(this);
            }
        }

        /// <summary>
        /// 物件被修改，通知页面重新测量并排版画布内元素的方法
        /// </summary>
        private void NotifyPageMeasure() {
            // An object not yet placed on a page has no CurrentPage, so the edit is not reported
            // anywhere.
            if (CurrentPage != null) {
                CurrentPage.InvalidateMeasure();
            }
        }

        /// <summary>
        /// 释放物件资源
        /// </summary>
        public abstract void Dispose();
    }
}
