/*
 * Ink implementation for the parallelogram tool, with a fill-color operation. Unlike the line and
 * the ellipse, CreateStroke does not keep the raw stylus path; it first converts it with
 * DrawCore.GetParallelogram and builds the stroke from those points.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System.Windows.Input;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.Shape.Parallelogram {
    /// <summary>
    ///     平行四边形，等腰的
    /// </summary>
    public class ParallelogramInkImp : ShapeInkImpBase {
        public ParallelogramInkImp() {
            m_Info = new ParallelogramInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new ParallelogramRender(m_InkInfo);

            m_ObjectOperates.Add(new FillColorOperate<ChangeColorControl>(this));
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints) {
            // DrawCore here is the helper class from the Utils using directive.
            return new ParallelogramStroke(DrawCore.GetParallelogram(stylusPoints), this);
        }
    }
}
