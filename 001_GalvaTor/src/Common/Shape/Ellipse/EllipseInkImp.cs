/*
 * Ink implementation for the ellipse tool. The constructor wires the info, ink settings, edit,
 * drag and render helpers plus a fill-color operation. CreateStroke then wraps the captured stylus
 * points, unchanged, in an EllipseStroke.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System.Windows.Input;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.Shape.Ellipse {
    public class EllipseInkImp : ShapeInkImpBase {
        /// <summary>
        /// 椭圆对象
        /// </summary>
        public EllipseInkImp() {
            m_Info = new ObjectPlug.Shape.Ellipse.EllipseInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            // The renderer receives m_InkInfo, so m_InkInfo must be assigned before this line.
            m_Renderer = new EllipseRender(m_InkInfo);

            m_ObjectOperates.Add(new FillColorOperate<ChangeColorControl>(this));
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints) {
            return new EllipseStroke(stylusPoints, this);
        }
    }
}
