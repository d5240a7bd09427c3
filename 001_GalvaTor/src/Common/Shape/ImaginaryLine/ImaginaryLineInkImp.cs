/*
 * Ink implementation for the dashed-line tool. It wires the same helpers as the other shapes but
 * registers no fill-color operation, and CreateStroke passes the stylus points unchanged to
 * ImaginaryLineStroke.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System.Windows.Input;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.Shape.ImaginaryLine {
    /// <summary>
    ///     虚线对象
    /// </summary>
    public class ImaginaryLineInkImp : ShapeInkImpBase {
        public ImaginaryLineInkImp() {
            m_Info = new ImaginaryLineInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            // Built after m_InkInfo, which it takes as its argument.
            m_Renderer = new ImaginaryLineRender(m_InkInfo);
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints) {
            return new ImaginaryLineStroke(stylusPoints, this);
        }
    }
}
