/*
 * Builds trapezoid strokes. TrapezoidInkImp attaches only a fill-color operation and converts the
 * input points with a helper, and TrapezoidStroke draws the result with the current brush and pen.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.Utils;
using System.Windows;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;

namespace GalvaTor.Common.Shape.Trapezoid
{
    public class TrapezoidInkImp: ShapeInkImpBase
    {
        public TrapezoidInkImp()
        {
            m_Info = new TrapezoidInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new TrapezoidRender(m_InkInfo);
            m_ObjectOperates.Add(new FillColorOperate<ChangeColorControl>(this));
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            // Here DrawCore resolves to the helper class from GalvaTor.Common.Shape.Utils. The
            // stroke keeps only the points it returns, not the raw input.
            StylusPointCollection result = DrawCore.GetTrapezoid(stylusPoints);
            return new TrapezoidStroke(result, this);
        }
    }
    class TrapezoidStroke: ShapeStrokeBase
    {
        public TrapezoidStroke(StylusPointCollection stylusPoints, IObjectInk @object):
            base(stylusPoints, @object)
        { 
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            CreateBrush();
            SmartShape.MyInkData myInkData = new SmartShape.MyInkData() { InkBrush = m_Brush, InkPen = m_Pen };
            // Inside the stroke, DrawCore names the overriding method, so the helper class must be
            // qualified as Utils.DrawCore. The bounds go by ref for write-back.
            Utils.DrawCore.DrawTrapezoid(myInkData, drawingContext, StylusPoints, ref this.m_BoundsRect);
        }
    }
}
