/*
 * Stored arrow stroke: each draw refreshes the brush and pen, then hands the first point, the
 * colors, the width and all stylus points to DrawCore.DrawArrowHead, which also updates the
 * stroke's bounds through the ref argument.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.ObjectPlug.Shape.ArrowArrowHead
{
    class ArrowHeadStroke : ShapeStrokeBase
    {

        public ArrowHeadStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            CreateBrush();
            // First() throws on an empty collection, so a stroke needs at least one point.
            Point startPoint = (Point)StylusPoints.First();

            // The arrow's brush uses the border color, not the fill brush that CreateBrush made.
            MyInkData myInkData = new MyInkData
            {
                InkBrush = new SolidColorBrush(m_ObjectInk.InkInfo.BoderColor),
                InkPen = m_Pen,
                StrokeWidth = m_ObjectInk.InkInfo.StrokeWidth,
            };

            GalvaTor.Common.Shape.Utils.DrawCore.DrawArrowHead(startPoint, myInkData, drawingContext, StylusPoints, ref m_BoundsRect);
        }
    }
}
