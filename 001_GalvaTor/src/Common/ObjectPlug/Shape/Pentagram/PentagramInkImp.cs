/*
 * Ink shape for a five-pointed star. The constructor sets up its info, ink settings, editing and
 * dragging objects, a renderer and a fill-colour operation. CreateStroke reshapes the drawn stylus
 * points into star points through DrawCore.GetPentagram and wraps them in a PentagramStroke tied
 * back to this object.
 */
using System.Windows.Input;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.Pentagram
{
    public class PentagramInkImp : ShapeInkImpBase
    {
        public PentagramInkImp() : base()
        {
            m_Info = new PentagramInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new PentagramRender(m_InkInfo);
            m_ObjectOperates.Add(new FillColorOperate<IPlug.Controls.ChangeColorControl>(this));
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            return new PentagramStroke(DrawCore.GetPentagram(stylusPoints), this);
        }
    }
}
