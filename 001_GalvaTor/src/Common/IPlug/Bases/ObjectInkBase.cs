/*
 * Gives ink objects their default behaviour. Their geometry lives in a StrokeBase drawn by a
 * StrokeVisual. The StrokeVisual getter builds both on first use from InkInfo's stylus points
 * through the subclass's CreateStroke, subscribes to draw completion and draws, which raises
 * ObjectBase's load-complete event. Move and the scale methods read the current extent from
 * GetBounds, build a Matrix, pass it to StrokeVisual.TransformStroke and then call the ObjectBase
 * version to re-measure the page; Rotate only transforms. Hit testing checks the bounding
 * rectangle first and then the drawn visual. Hide, Show, Select and UnSelect do nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalvaTor.Common.IPlug.Interfaces.Object;
using System.Windows.Ink;
using System.Windows.Input.StylusPlugIns;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Operate;
using GalvaTor.Common.IPlug.Controls;

namespace GalvaTor.Common.IPlug.Bases {
    /// <summary>
    /// 墨迹的基类
    /// 提供各种处理
    /// </summary>
    public abstract class ObjectInkBase : ObjectBase, IObjectInk {
        /// <summary>
        /// 用于动态绘制墨迹的元素
        /// </summary>
        public abstract DynamicRenderer DynamicRenderer {
            get;
        }

        /// <summary>
        /// Stroke对象的封装类
        /// </summary>
        protected StrokeBase m_StrokeBase;

        /// <summary>
        /// Stroke的实体Visual
        /// </summary>
        protected StrokeVisual m_StrokeVisual;

        /// <summary>
        /// 墨迹信息
        /// </summary>
        public abstract IObjectInkInfo InkInfo {
            get;
        }

        /// <summary>
        /// 自定义资源操作区域
        /// </summary>
        protected List<IObjectOperate<IObjectOperateElement>> m_ObjectOperates;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ObjectInkBase() {
            // Every ink object starts with a colour-change operation hosting a BorderColorControl
            // in its custom operate list. Subclasses can add more to m_ObjectOperates.
            m_ObjectOperates = new List<IObjectOperate<IObjectOperateElement>>();
            this.m_ObjectOperates.Add(new ChangeColorOperate<BorderColorControl>(this));
        }

        /// <summary>
        /// Ink ObjectContainer
        /// </summary>
        public override Visual Visual {
            get {
                // Reading Visual goes through the StrokeVisual getter, so the first access creates
                // and draws the stroke.
                return this.StrokeVisual;
            }
        }

        /// <summary>
        /// StrokeVisual
        /// 因涉及到画笔的动态绘制，以及保存导出时追加信息操作，所以先将StrokeVisual暴露给外界，待其他物件加载完成时调用Draw方法加载并显示
        /// </summary>
        public virtual StrokeVisual StrokeVisual {
            get {
                // The stroke is built once from InkInfo's stylus points. Until this runs,
                // GetBounds returns Rect.Empty.
                if (m_StrokeBase == null) {
                    m_StrokeBase = CreateStroke(InkInfo.StylusPointCollection);
                }
                // The handler is subscribed before Draw is called. If Draw raises completion
                // before returning, a later subscription would miss it and load-complete would
                // never fire.
                if (m_StrokeVisual == null) {
                    m_StrokeVisual = new StrokeVisual(m_StrokeBase, this);
                    m_StrokeVisual.DrawCompeleteEvent += StrokeVisual_DrawCompeleteEvent;
                    m_StrokeVisual.Draw();
                }

                return m_StrokeVisual;
            }
        }

        /// <summary>
        /// StrokeVisual加载完成事件
        /// </summary>
        /// <param name="strokeVisual"></param>
        protected void StrokeVisual_DrawCompeleteEvent(StrokeVisual strokeVisual) {
            //调用加载完成方法
            OnObjectLoadComplete();
        }

        /// <summary>
        /// 自定义资源操作区域
        /// </summary>
        public override List<IObjectOperate<IObjectOperateElement>> CustomOperate {
            get {
                return m_ObjectOperates;
            }
        }

        /// <summary>
        ///  创建Stroke对象
        /// </summary>
        /// <param name="stylusPoints"></param>
        /// <returns></returns>
        protected abstract StrokeBase CreateStroke(StylusPointCollection stylusPoints);

        /// <summary>
        /// 获取物件参数
        /// </summary>
        /// <returns>物件参数</returns>
        public override Rect GetBounds() {
            // Before the stroke exists this returns Rect.Empty, whose Contains is false for every
            // point.
            return m_StrokeBase != null ? m_StrokeBase.GetBounds() : Rect.Empty;
        }

        /// <summary>
        /// 是否点击到该物件
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override bool IsHit(Point point) {
            // The getter creates the visual when it is missing, so this read mainly makes sure the
            // stroke exists before GetBounds is used.
            if (this.StrokeVisual == null) {
                return false;
            }
            //先命中矩形范围，再点击命中Stroke具体形状
            if (GetBounds().Contains(point)) {
                // The rectangle test is cheap and rules out most points. VisualTreeHelper.HitTest
                // then checks the drawn content, so empty space inside a curve's bounds does not
                // count.
                HitTestResult hitTestResult = VisualTreeHelper.HitTest(this.StrokeVisual, point);
                if (hitTestResult != null && hitTestResult.VisualHit != null) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 命中物件的某一个范围
        /// 一般用于直线、曲线命中判断
        /// </summary>
        /// <param name="point"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public override bool IsHit(Point point, int range) {
            if (this.StrokeVisual == null) {
                return false;
            }
            //横纵都扩展命中范围
            List<Point> pointList = new List<Point>();
            // Builds a square grid of sample points starting from (x-range, y-range), with offsets
            // 1 to 2*range on each axis. For range 2 this tests 16 points, from (x-1, y-1) to
            // (x+2, y+2).
            Point newPoint = new Point(point.X - range, point.Y - range);
            for (int i = 1; i <= range * 2; i++) {
                for (int j = 1; j <= range * 2; j++) {
                    pointList.Add(new Point(newPoint.X + i, newPoint.Y + j));
                }
            }
            //再点击命中Stroke具体形状
            Rect rect = GetBounds();
            // Each grid point inside the bounds is hit-tested separately, and the first hit ends
            // the search. The cost grows with the square of range: range 10 gives 400 points.
            foreach (var item in pointList) {
                if (rect.Contains(item)) {
                    HitTestResult hitTestResult = VisualTreeHelper.HitTest(this.StrokeVisual, item);
                    if (hitTestResult != null && hitTestResult.VisualHit != null) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 隐藏物件
        /// </summary>
        public override void Hide() {
        }

        /// <summary>
        /// 显示物件
        /// </summary>
        public override void Show() {
        }

        /// <summary>
        /// 物件移动
        /// </summary>
        /// <param name="vector">移动的向量</param>
        public override void Move(Vector vector) {
            if (this.StrokeVisual == null) {
                return;
            }
            // A NaN offset would turn the translation matrix, and so every transformed point, into
            // NaN.
            if (double.IsNaN(vector.X) || double.IsNaN(vector.Y)) {
                return;
            }
            // Locked ink, or ink without an Editable, stays put and the page is not re-measured.
            if (this.Editable == null || this.Editable.IsLock) {
                return;
            }
            // There is no Left or Top to update for ink, so the move goes to StrokeVisual as a
            // translation matrix.
            Matrix m = Matrix.Identity;
            m.Translate(vector.X, vector.Y);
            this.StrokeVisual.TransformStroke(m);
            base.Move(vector);
        }

        /// <summary>
        /// 物件旋转
        /// 该方法在每次旋转操作中仅触发一次
        /// </summary>
        /// <param name="angle">旋转的角度</param>
        /// <param name="centerPoint">旋转的中心点</param>
        public override void Rotate(Double angle, Point centerPoint) {
            if (angle == 0 || double.IsNaN(angle)) {
                return;
            }
            if (this.StrokeVisual == null) {
                return;
            }
            // Unlike controls, no total angle is kept. Each call rotates by the given delta about
            // centerPoint, and the page is not re-measured.
            RotateTransform rt = new RotateTransform(angle, centerPoint.X, centerPoint.Y);
            this.StrokeVisual.TransformStroke(rt.Value);
        }

        /// <summary>
        /// Left端缩放物件
        /// </summary>
        /// <param name="offX">端点移动的偏移量 负数为减，正数为加</param>
        public override void ScaleLeft(double offX) {
            // The current width comes from the stroke's bounds; only the minimum is taken from
            // Draggable.
            Rect rect = GetBounds();
            if (rect.Width <= this.Draggable.ScaleMinWidth || rect.Width - offX <= this.Draggable.ScaleMinWidth) {
                return;
            }
            //计算缩放比例
            Double scaleX = (rect.Width - offX) / rect.Width;
            //缩放
            Matrix m = Matrix.Identity;
            // Scales about the right edge at the vertical centre, so the right side stays fixed
            // and the height is unchanged. With bounds spanning x 0 to 100 and offX 20, scaleX is
            // 0.8 and the new span is 20 to 100.
            m.ScaleAt(scaleX, 1.0f, rect.Right, rect.BottomRight.Y - rect.Height / 2.0d);
            this.StrokeVisual.TransformStroke(m);
            base.ScaleLeft(offX);
        }

        /// <summary>
        /// Top端缩放物件
        /// </summary>
        /// <param name="offY">端点移动的偏移量  负数为减，正数为加</param>
        public override void ScaleTop(double offY) {
            Rect rect = GetBounds();
            if (rect.Height <= this.Draggable.ScaleMinHeight || rect.Height - offY <= this.Draggable.ScaleMinHeight) {
                return;
            }
            // Scales about the bottom edge, so the bottom stays fixed. With Height 50 and offY
            // -10, scaleY is 1.2 and the top moves up by 10.
            Double scaleY = (rect.Height - offY) / rect.Height;
            Matrix m = Matrix.Identity;
            m.ScaleAt(1.0f, scaleY, rect.X + rect.Width / 2.0d, rect.Bottom);
            this.StrokeVisual.TransformStroke(m);
            base.ScaleTop(offY);
        }

        /// <summary>
        /// Right端缩放物件
        /// </summary>
        /// <param name="offX">端点移动的偏移量 负数为减，正数为加</param>
        public override void ScaleRight(double offX) {
            Rect rect = GetBounds();
            if (rect.Width <= this.Draggable.ScaleMinWidth || rect.Width + offX <= this.Draggable.ScaleMinWidth) {
                return;
            }
            // Scales about the left edge, so the left side stays fixed. With Width 100 and offX
            // 25, scaleX is 1.25.
            Double scaleX = (rect.Width + offX) / rect.Width;
            Matrix m = Matrix.Identity;
            m.ScaleAt(scaleX, 1.0f, rect.Left, rect.BottomRight.Y - rect.Height / 2.0d);
            this.StrokeVisual.TransformStroke(m);
            base.ScaleRight(offX);
        }

        /// <summary>
        /// Bottom端缩放物件
        /// </summary>
        /// <param name="offY">端点移动的偏移量 负数为减，正数为加</param>
        public override void ScaleBottom(double offY) {
            Rect rect = GetBounds();
            if (rect.Height <= this.Draggable.ScaleMinHeight || rect.Height + offY <= this.Draggable.ScaleMinHeight) {
                return;
            }
            // Scales about the top edge at the horizontal centre, so the top stays fixed and the
            // width is unchanged.
            Double scaleY = (rect.Height + offY) / rect.Height;
            Matrix m = Matrix.Identity;
            m.ScaleAt(1.0f, scaleY, rect.X + rect.Width / 2.0d, rect.Top);
            this.StrokeVisual.TransformStroke(m);
            base.ScaleBottom(offY);
        }

        /// <summary>
        /// TopLeft端缩放物件
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true等比例缩放,为false按xy向量分别缩放)</param>
        public override void ScaleTopLeft(Vector vector, bool isGeometric) {
            // For objects that allow geometric scaling, non-proportional drags are dropped; other
            // objects get the separate edge scales from the base.
            if (!isGeometric && this.Draggable.CanGeometricScale) {
                return;
            }
            if (isGeometric) {
                Rect rect = GetBounds();
                // The resulting width must exceed ScaleMinWidth, and the factor is derived from
                // width alone.
                if (rect.Width - vector.X <= this.Draggable.ScaleMinWidth) {
                    return;
                }
                Double scale = 1;
                scale = (rect.Width - vector.X) / rect.Width;
                Matrix m = Matrix.Identity;
                // A uniform scale about the bottom-right corner keeps that corner fixed. With
                // Width 200 and X -50, the scale is 1.25, so the left edge moves out by 50 and the
                // top by a quarter of the height.
                m.ScaleAt(scale, scale, rect.Right, rect.Bottom);
                this.StrokeVisual.TransformStroke(m);
            }
            // With isGeometric false the base applies ScaleTop then ScaleLeft through the edge
            // overrides above.
            base.ScaleTopLeft(vector, isGeometric);
        }

        /// <summary>
        /// TopRight端缩放物件
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true等比例缩放,为false按xy向量分别缩放) </param>
        public override void ScaleTopRight(Vector vector, bool isGeometric) {
            if (!isGeometric && this.Draggable.CanGeometricScale) {
                return;
            }
            if (isGeometric) {
                Rect rect = GetBounds();
                if (rect.Width + vector.X <= this.Draggable.ScaleMinWidth) {
                    return;
                }
                Double scale = 1;
                scale = (rect.Width + vector.X) / rect.Width;
                Matrix m = Matrix.Identity;
                // Anchored at the bottom-left corner (rect.X, rect.Bottom), so a positive X grows
                // the stroke up and to the right.
                m.ScaleAt(scale, scale, rect.X, rect.Bottom);
                this.StrokeVisual.TransformStroke(m);
            }
            base.ScaleTopRight(vector, isGeometric);
        }

        /// <summary>
        /// BottomLeft端缩放物件
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true等比例缩放,为false按xy向量分别缩放) </param>
        public override void ScaleBottomLeft(Vector vector, bool isGeometric) {
            if (!isGeometric && this.Draggable.CanGeometricScale) {
                return;
            }
            if (isGeometric) {
                Rect rect = GetBounds();
                if (rect.Width - vector.X <= this.Draggable.ScaleMinWidth) {
                    return;
                }
                Double scale = 1;
                scale = (rect.Width - vector.X) / rect.Width;
                Matrix m = Matrix.Identity;
                // Anchored at the top-right corner (rect.Right, rect.Y), so a negative X grows the
                // stroke down and to the left.
                m.ScaleAt(scale, scale, rect.Right, rect.Y);
                this.StrokeVisual.TransformStroke(m);
            }
            base.ScaleBottomLeft(vector, isGeometric);
        }

        /// <summary>
        /// BottomRight端缩放物件
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true等比例缩放,为false按xy向量分别缩放)</param>
        public override void ScaleBottomRight(Vector vector, bool isGeometric) {
            if (!isGeometric && this.Draggable.CanGeometricScale) {
                return;
            }
            if (isGeometric) {
                Rect rect = GetBounds();
                if (rect.Width + vector.X <= this.Draggable.ScaleMinWidth) {
                    return;
                }
                Double scale = 1;
                scale = (rect.Width + vector.X) / rect.Width;
                Matrix m = Matrix.Identity;
                // Anchored at the top-left corner, so a positive X grows the stroke down and to
                // the right.
                m.ScaleAt(scale, scale, rect.X, rect.Y);
                this.StrokeVisual.TransformStroke(m);
            }
            base.ScaleBottomRight(vector, isGeometric);
        }


        /// <summary>
        /// 选中某一物件
        /// </summary>
        public override void Select() {
        }

        /// <summary>
        /// 取消选中某一物件
        /// </summary>
        public override void UnSelect() {
        }
    }
}
