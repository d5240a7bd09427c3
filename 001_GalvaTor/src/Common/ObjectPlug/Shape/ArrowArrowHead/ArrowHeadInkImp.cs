/*
 * Arrow ink object: it builds its info, shape ink info, editing and drag parts, then an
 * ArrowHeadRender on the same ink info instance, and creates ArrowHeadStroke for stored strokes.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System.Windows.Input;

namespace GalvaTor.Common.ObjectPlug.Shape.ArrowArrowHead
{
    public class ArrowHeadInkImp: ShapeInkImpBase
    {
        public ArrowHeadInkImp()
        {
            m_Info = new ArrowHeadInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new ArrowHeadRender(m_InkInfo);
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            return new ArrowHeadStroke(stylusPoints, this);
        }
    }
}
