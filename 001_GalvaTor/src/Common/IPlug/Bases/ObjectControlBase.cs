/*
 * Gives control-type objects, shown as a FrameworkElement, their default canvas behaviour.
 * Position, size and angle live in the Draggable object. Move and the scale methods change its
 * Left, Top, Width and Height, refuse any change that would bring a side to or below ScaleMinWidth
 * or ScaleMinHeight, and then call the ObjectBase version, which asks CurrentPage to re-measure.
 * Rotate adds to Draggable.Angle and applies the total as a render transform on ControlElement.
 * Hide, Show, Select and UnSelect switch visibility and hit testing of ControlElement, and hit
 * testing uses only the GetBounds rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.Utils;

namespace GalvaTor.Common.IPlug.Bases {
    /// <summary>
    /// 控件的基类
    /// 提供各种处理
    /// </summary>
    /// <remarks>
    /// 所有的控件物件都需要继承该类并实现其抽象类和抽象方法
    /// </remarks>
    public abstract class ObjectControlBase : ObjectBase, IObjectControl {

        /// <summary>
        /// 用以表示自定义操作区域的元素
        /// 可以进行删除、复制、隐藏、锁定等操作
        /// </summary>
        public abstract FrameworkElement ControlElement {
            get;
        }


        /// <summary>
        /// 资源路径信息对象
        /// </summary>
        public abstract IObjectControlInfo ControlInfo { get; }

        /// <summary>
        /// 自定义资源操作区域
        /// </summary>
        public override List<IObjectOperate<IObjectOperateElement>> CustomOperate { get; }

        /// <summary>
        /// 是否点击到该物件
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override bool IsHit(Point point) {
            // A hit is judged by the bounding rectangle alone, so any point inside it counts,
            // whatever the element draws there.
            if (!GetBounds().Contains(point)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 命中物件的某一个范围
        /// 一般用于直线、曲线命中判断
        /// </summary>
        /// <param name="point"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public override bool IsHit(Point point, int range) {
            // The range is ignored, so a control gives the same answer as for the exact point.
            return IsHit(point);
        }

        /// <summary>
        /// 隐藏物件
        /// </summary>
        public override void Hide() {
            if (ControlElement != null) {
                // Hidden keeps the element's layout slot, unlike Collapsed. IsMinimize is set in
                // the same step so the edit state matches what is on screen.
                ControlElement.Visibility = System.Windows.Visibility.Hidden;
                this.Editable.IsMinimize = true;
            }
        }

        /// <summary>
        /// 显示物件
        /// </summary>
        public override void Show() {
            if (ControlElement != null) {
                ControlElement.Visibility = System.Windows.Visibility.Visible;
                this.Editable.IsMinimize = false;
            }
        }

        /// <summary>
        /// 物件移动
        /// </summary>
        /// <param name="vector">移动的向量</param>
        public override void Move(Vector vector) {
            // A NaN offset would leave Left and Top NaN for good, so the whole move is skipped.
            if (double.IsNaN(vector.X) || double.IsNaN(vector.Y)) {
                return;
            }
            // A locked object does not move, and the page re-measure in base.Move is not reached
            // either.
            if (Draggable == null || Editable == null || Editable.IsLock) {
                return;
            }
            Draggable.Left += vector.X;
            Draggable.Top += vector.Y;
            // base.Move only asks the page to re-measure. It runs after Draggable is updated, so
            // layout sees the new position.
            base.Move(vector);
        }

        /// <summary>
        /// 物件旋转
        /// 该方法在每次旋转操作中仅触发一次
        /// </summary>
        /// <param name="angle">旋转的角度</param>
        /// <param name="centerPoint">旋转的中心点</param>
        public override void Rotate(Double angle, Point centerPoint) {
            // A zero angle changes nothing, and NaN would corrupt the accumulated Draggable.Angle
            // for every later rotation.
            if (angle == 0||double.IsNaN(angle)) {
                return;
            }
            if (Draggable == null||ControlElement==null) {
                return;
            }
            // The angle is a delta added to the stored total, and the transform is rebuilt from
            // that total: 30 then 15 gives RotateTransform(45). centerPoint is not used; the
            // origin comes from Draggable.CenterPoint, which RenderTransformOrigin reads in units
            // relative to the element's size. ObjectBase.Rotate is abstract, so no page re-measure
            // follows.
            Draggable.Angle += angle;
            RotateTransform renderTransform = new RotateTransform(Draggable.Angle);
            ControlElement .RenderTransformOrigin = Draggable.CenterPoint;
            ControlElement.RenderTransform = renderTransform;
        }

        /// <summary>
        /// Left端缩放物件
        /// </summary>
        /// <param name="offX">端点移动的偏移量 负数为减，正数为加</param>
        public override void ScaleLeft(double offX) {

            // A positive offX moves the left edge right and shrinks the width by the same amount,
            // so the right edge stays fixed. For example, with Width 100 and a minimum of 20, offX
            // 30 gives Left +30 and Width 70. An offX of 85 would leave 15, which is at most 20,
            // so it is ignored.
            if (Draggable.Width <= Draggable.ScaleMinWidth || Draggable.Width - offX <= Draggable.ScaleMinWidth) {
                return;
            }
            Draggable.Left += offX;
            Draggable.Width -= offX;
            base.ScaleLeft(offX);
        }

        /// <summary>
        /// Top端缩放物件
        /// </summary>
        /// <param name="offY">端点移动的偏移量  负数为减，正数为加</param>
        public override void ScaleTop(double offY) {
            // This is the same rule applied vertically: Top moves down by offY and Height shrinks
            // by it, so the bottom edge stays where it was.
            if (Draggable.Height <= Draggable.ScaleMinHeight || Draggable.Height - offY <= Draggable.ScaleMinHeight) {
                return;
            }
            Draggable.Top += offY;
            Draggable.Height -= offY;
            base.ScaleTop(offY);
        }

        /// <summary>
        /// Right端缩放物件
        /// </summary>
        /// <param name="offX">端点移动的偏移量 负数为减，正数为加</param>
        public override void ScaleRight(double offX) {
            // Only the width changes, so the left edge stays fixed. With Width 100 and a minimum
            // of 20, offX -90 would leave 10, so the change is refused.
            if (Draggable.Width <= Draggable.ScaleMinWidth || Draggable.Width + offX <= Draggable.ScaleMinWidth) {
                return;
            }
            Draggable.Width += offX;
            base.ScaleRight(offX);
        }

        /// <summary>
        /// Bottom端缩放物件
        /// </summary>
        /// <param name="offY">端点移动的偏移量 负数为减，正数为加</param>
        public override void ScaleBottom(double offY) {
            // Only the height changes, so the top edge stays fixed. A change that would bring
            // Height to or below ScaleMinHeight is refused.
            if (Draggable.Height <= Draggable.ScaleMinHeight || Draggable.Height + offY <= Draggable.ScaleMinHeight) {
                return;
            }
            Draggable.Height += offY;
            base.ScaleBottom(offY);
        }

        /// <summary>
        /// TopLeft端缩放物件
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true：按向量的x值等比例缩放,为false：可以按向量x、y值单独缩放)</param>
        public override void ScaleTopLeft(Vector vector, bool isGeometric) {
            // For objects that allow geometric scaling, non-proportional corner drags are dropped,
            // so those objects only resize proportionally. Other objects fall through to the base,
            // which applies the two edge scales separately.
            if (!isGeometric&&Draggable.CanGeometricScale) {
                return ;
            }
            if (isGeometric) {
                // The factor comes from vector.X alone and is applied to both sides. With Width
                // 200, Height 100 and X -50, the scale is 1.25: Width becomes 250, Height 125,
                // Left moves by -50 and Top by -25. The bottom-right corner stays put.
                if (Draggable.Width <= Draggable.ScaleMinWidth || Draggable.Width - vector.X <= Draggable.ScaleMinWidth) {
                    return;
                }
                Double scale = 1;
                scale = (Draggable.Width - vector.X) / Draggable.Width;
                Double newOffX = Draggable.Width * scale - Draggable.Width;
                Double newOffY = Draggable.Height * scale - Draggable.Height;
                Draggable.Left = Draggable.Left - newOffX;
                Draggable.Top = Draggable.Top - newOffY;
                Draggable.Width = Draggable.Width * scale;
                Draggable.Height = Draggable.Height * scale;
            }
            // With isGeometric true the base only re-measures. With false it calls ScaleTop and
            // ScaleLeft, which run this class's edge overrides with their own minimum checks.
            base.ScaleTopLeft(vector, isGeometric);
        }

        /// <summary>
        /// TopRight端缩放物件
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true：按向量的x值等比例缩放,为false：可以按向量x、y值单独缩放) </param>
        public override void ScaleTopRight(Vector vector, bool isGeometric) {
            if (!isGeometric&&Draggable.CanGeometricScale) {
                return;
            }
            if (isGeometric) {
                // A positive X grows the object while the left edge stays fixed. Top moves up by
                // the height gain so the bottom stays in place. With Width 100, Height 50 and X
                // 20, the scale is 1.2: Width becomes 120, Height 60 and Top moves by -10.
                if (Draggable.Width <= Draggable.ScaleMinWidth || Draggable.Width + vector.X <= Draggable.ScaleMinWidth) {
                    return;
                }
                Double scale = 1;
                scale = (Draggable.Width + vector.X) / Draggable.Width;
                Double newOffY = Draggable.Height * scale - Draggable.Height;
                Draggable.Top = Draggable.Top - newOffY;
                Draggable.Width = Draggable.Width * scale;
                Draggable.Height = Draggable.Height * scale;
            }
            base.ScaleTopRight(vector, isGeometric);
        }

        /// <summary>
        /// BottomLeft端缩放物件
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true：按向量的x值等比例缩放,为false：可以按向量x、y值单独缩放) </param>
        public override void ScaleBottomLeft(Vector vector, bool isGeometric) {
            if (!isGeometric&&Draggable.CanGeometricScale) {
                return ;
            }
            if (isGeometric) {
                // Left moves by the width change and Top is untouched, so the top-right corner
                // stays anchored while both sides scale by the same factor.
                if (Draggable.Width <= Draggable.ScaleMinWidth || Draggable.Width - vector.X <= Draggable.ScaleMinWidth) {
                    return;
                }
                Double scale = 1;
                scale = (Draggable.Width - vector.X) / Draggable.Width;
                Double newOffX = Draggable.Width * scale - Draggable.Width;
                Draggable.Left = Draggable.Left - newOffX;
                Draggable.Width = Draggable.Width * scale;
                Draggable.Height = Draggable.Height * scale;
            }
            base.ScaleBottomLeft(vector, isGeometric);
        }

        /// <summary>
        /// BottomRight端缩放物件
        /// </summary>
        /// <param name="vector">端点移动的偏移量 负数为减，正数为加</param>
        /// <param name="isGeometric">是否按等比例缩放(为true：按向量的x值等比例缩放,为false：可以按向量x、y值单独缩放)</param>
        public override void ScaleBottomRight(Vector vector, bool isGeometric) {
            if (!isGeometric&&Draggable.CanGeometricScale) {
                return;
            }
            if (isGeometric) {
                // Only the size changes, so the top-left corner stays anchored. With Width 100 and
                // X 50, the scale is 1.5 and both sides grow by half.
                if (Draggable.Width <= Draggable.ScaleMinWidth || Draggable.Width + vector.X <= Draggable.ScaleMinWidth) {
                    return;
                }
                Double scale = 1;
                scale = (Draggable.Width + vector.X) / Draggable.Width;
                Draggable.Width = Draggable.Width * scale;
                Draggable.Height = Draggable.Height * scale;
            }
            base.ScaleBottomRight(vector, isGeometric);
        }

        /// <summary>
        /// 选中某一物件
        /// </summary>
        public override void Select() {
            // A selected control takes mouse input. UnSelect turns hit testing off, so input
            // reaches the elements underneath it.
            if (ControlElement != null && !ControlElement.IsHitTestVisible) {
                ControlElement.IsHitTestVisible = true;
            }
        }

        /// <summary>
        /// 取消选中某一物件
        /// </summary>
        public override void UnSelect() {
            if (ControlElement != null && ControlElement.IsHitTestVisible) {
                ControlElement.IsHitTestVisible = false;
            }
        }
    }
}
