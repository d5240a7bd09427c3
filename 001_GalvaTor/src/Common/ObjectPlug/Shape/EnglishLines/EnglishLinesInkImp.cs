/*
 * Ink shape for English writing lines. The constructor sets up its info, ink settings, editing and
 * dragging objects, a renderer and a fill-colour operation. CreateStroke turns the drawn stylus
 * points into line geometry through DrawCore.GetEnglishLines and wraps them in an
 * EnglishLinesStroke tied back to this object.
 */
using System.Windows.Input;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.EnglishLines
{
    public class EnglishLinesInkImp : ShapeInkImpBase
    {
        public EnglishLinesInkImp() : base()
        {
            m_Info = new EnglishLinesInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new EnglishLinesRender(m_InkInfo);
            m_ObjectOperates.Add(new FillColorOperate<IPlug.Controls.ChangeColorControl>(this));
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            return new EnglishLinesStroke(DrawCore.GetEnglishLines(stylusPoints), this);
        }
    }
}
