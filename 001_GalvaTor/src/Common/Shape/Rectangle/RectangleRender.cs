/*
 * Draws an axis-aligned rectangle spanning the anchor PreviousPoint and the latest stylus point,
 * in whichever direction the pointer was dragged. The four corners go to DrawCore.DrawRectangle,
 * which updates m_BoundsRect by reference.
 */
using GalvaTor.Common.Shape.SmartShape;
using GalvaTor.Common.Shape.Utils;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SWM = System.Windows.Media;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;

namespace GalvaTor.Common.Shape.Rectangle
{
    class RectangleRender : ShapeRendererBase
    {
        public RectangleRender(IObjectInkInfo inkInfo) : base(inkInfo, true) { }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, SWM.Geometry geometry, Brush fillBrush)
        {
            CreateBrushAndPen();
            MyInkData data = new MyInkData
            {
                InkBrush = m_Brush,
                InkPen = m_Pen,
            };

            Point pt1 = PreviousPoint;
            Vector vec = Point.Subtract((Point)m_StylusPoints.Last(), pt1);
            // Rect normalizes a negative vector, so dragging up or left still gives positive size.
            // Example: anchor (100,100) and pointer (60,140) give vector (-40,40) and a rect at
            // (60,100) sized 40 by 40.
            Rect rect = new Rect(pt1, vec);

            // Corners are added in clockwise screen order starting at the top-left.
            StylusPointCollection stylusPoint = new StylusPointCollection();
            stylusPoint.Add(new StylusPoint(rect.TopLeft.X, rect.TopLeft.Y));
            stylusPoint.Add(new StylusPoint(rect.TopRight.X, rect.TopRight.Y));
            stylusPoint.Add(new StylusPoint(rect.BottomRight.X, rect.BottomRight.Y));
            stylusPoint.Add(new StylusPoint(rect.BottomLeft.X, rect.BottomLeft.Y));


            DrawCore.DrawRectangle(data, drawingContext, stylusPoint, ref m_BoundsRect, false, false);
        }
    }
}
