/*
 * Stored circle stroke: each draw refreshes the brush and pen, reads the owner's center and radius
 * flags, and passes the first point and all points to DrawCore.DrawCircle, which also updates the
 * bounds.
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

namespace GalvaTor.Common.ObjectPlug.Shape.Circle
{
    internal class CircleStroke : ShapeStrokeBase
    {

        public CircleStroke(StylusPointCollection stylusPoints, IObjectInk @object) : base(stylusPoints, @object)
        {

        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            CreateBrush();

            // The cast requires the owner to be a CircleInkImp. Because the flags are read on
            // every draw, toggling one shows on the next redraw.
            bool isDrawCenter = ((CircleInkImp)m_ObjectInk).DrawCenter;
            bool isDrawRadius = ((CircleInkImp)m_ObjectInk).DrawRadius;

            Point startPoint = (Point)StylusPoints.First();
            MyInkData myInkData = new MyInkData
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
            };

            GalvaTor.Common.Shape.Utils.DrawCore.DrawCircle(startPoint, myInkData, drawingContext, StylusPoints, ref m_BoundsRect, isDrawCenter, isDrawRadius);
        }
    }
}
