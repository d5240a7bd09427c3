/*
 * Builds right-triangle strokes from a drag gesture. RightTriangleInkImp adds fill-color, incircle
 * and circumcircle operations and reduces the input to three vertices. RightTriangleStroke draws
 * them and reads the owner's incircle and circumcircle flags at each draw.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvaTor.Common.Shape.RightTriangle
{
    public class RightTriangleInkImp : ShapeInkImpBase
    {
        public RightTriangleInkImp()
        {
            m_ObjectOperates.Add(new FillColorOperate<ChangeColorControl>(this));
            m_ObjectOperates.Add(new IncircleOperate<IPlug.Interfaces.Object.IObjectOperateElement>(this));
            m_ObjectOperates.Add(new CircumcircleOperate<IPlug.Interfaces.Object.IObjectOperateElement> (this));
            m_Info = new RightTriangleInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new RightTriangleRender(m_InkInfo);
        }
        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            Point startPoint = (Point)stylusPoints.First();
            Point endPoint = (Point)stylusPoints.Last();
            // The right-angle vertex takes the start's X and the end's Y, so one leg is vertical
            // and one is horizontal. For example, start (10,10) and end (50,40) give (10,10),
            // (10,40), (50,40). If the start and end share an X or a Y, two vertices coincide.
            Point point3 = new Point(startPoint.X, endPoint.Y);
            StylusPointCollection stylusPoints2 = new StylusPointCollection();
            stylusPoints2.Add(new StylusPoint(startPoint.X, startPoint.Y));
            stylusPoints2.Add(new StylusPoint(point3.X, point3.Y));
            stylusPoints2.Add(new StylusPoint(endPoint.X, endPoint.Y));
            return new RightTriangleStroke(stylusPoints2, this);
        }
    }

    class RightTriangleStroke : ShapeStrokeBase
    {
        public RightTriangleStroke(StylusPointCollection stylusPoints, IPlug.Interfaces.Object.IObjectInk @object) :
            base(stylusPoints, @object)
        {

        }

        /// <summary>
        /// CreateBrush runs before m_Brush and m_Pen are read. The owner must be a ShapeInkImpBase
        /// for the casts to succeed. m_BoundsRect goes by ref so the drawing helper can write the
        /// bounds back.
        /// </summary>
        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            CreateBrush();
            bool drawIncircle = ((ShapeInkImpBase)m_ObjectInk).DrawIncircle;
            bool drawCircumcircle = ((ShapeInkImpBase)m_ObjectInk).DrawCircumcircle;
            SmartShape.MyInkData myInkData = new SmartShape.MyInkData() { InkBrush=m_Brush, InkPen=m_Pen};
            Utils.DrawCore.DrawRightTriangle(myInkData, drawingContext, StylusPoints, ref this.m_BoundsRect, drawCircumcircle, drawIncircle);
        }
    }
}
