/*
 * Pencil ink object: it wires its info, ink info, editing part, a non-selectable drag part and a
 * StandradRenderer, and makes StandradStroke its stroke type.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.ObjectPlug.Pen.Base;
using System.Windows.Input;

namespace GalvaTor.Common.ObjectPlug.Pen.Standrad
{
    public class StandradInkImp : PenInkImpBase
    {
        public StandradInkImp()
        {
            m_Info = new StandradInfo();
            m_InkInfo = new ObjectInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase() { CanSelected = false };
            // Built after m_InkInfo is assigned, so the live renderer and stored strokes read the
            // same ink info instance.
            m_Renderer = new StandradRenderer(m_InkInfo);
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            return new StandradStroke(stylusPoints, this);
        }
    }
}
