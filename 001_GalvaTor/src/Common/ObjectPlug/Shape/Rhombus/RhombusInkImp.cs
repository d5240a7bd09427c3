/*
 * Ink shape for a rhombus. The constructor sets up its info, ink settings, editing and dragging
 * objects, a renderer and a fill-colour operation. CreateStroke reshapes the drawn stylus points
 * into rhombus corners through DrawCore.GetRhombus and wraps them in a RhombusStroke tied back to
 * this object.
 */
using System.Windows.Input;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.Rhombus
{
    public class RhombusInkImp : ShapeInkImpBase
    {
        public RhombusInkImp() : base()
        {
            m_Info = new RhombusInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new RhombusRender(m_InkInfo);
            m_ObjectOperates.Add(new FillColorOperate<IPlug.Controls.ChangeColorControl>(this));
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            return new RhombusStroke(DrawCore.GetRhombus(stylusPoints), this);
        }
    }
}
