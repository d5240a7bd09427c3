/*
 * Ink implementation for the straight line. It sets up info, ink settings, edit, drag, and a
 * LineRender built on the same m_InkInfo, and adds no extra operations. CreateStroke wraps the
 * stylus points unchanged in a LineStroke.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System.Windows.Input;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.Shape.Line {
    /// <summary>
    /// 直线对象
    /// </summary>
    public class LineInkImp : ShapeInkImpBase {
        public LineInkImp() {
            m_Info = new LineInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new LineRender(m_InkInfo);
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints) {
            return new LineStroke(stylusPoints, this);
        }
    }
}
