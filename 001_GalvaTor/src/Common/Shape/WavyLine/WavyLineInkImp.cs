/*
 * Assembles the wavy-line ink object. The constructor fills the base class's info, ink settings,
 * editing, dragging and rendering parts, and CreateStroke turns collected stylus points into a
 * WavyLineStroke tied to this object.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System.Windows;
using System.Windows.Input;

namespace GalvaTor.Common.Shape.WavyLine
{
    public class WavyLineInkImp : ShapeInkImpBase
    {
        public WavyLineInkImp()
        {
            m_Info = new WavyLineInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            // The renderer gets the same ShapeInkInfoBase instance created above, so m_InkInfo
            // must be assigned before this line.
            m_Renderer = new WavyLineRender(m_InkInfo);
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            return new WavyLineStroke(stylusPoints, this);
        }
    }
}
