/*
 * Regular pentagon ink object: it wires its info, shape ink info, editing part, drag part and a
 * RegularPentagonRender on the same ink info. It adds a fill-color operation and creates strokes
 * from the points GetPentagon returns.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.ObjectPlug.Shape.Rhombus;
using GalvaTor.Common.Shape;
using GalvaTor.Common.Shape.Utils;
using System.Windows.Input;

namespace GalvaTor.Common.ObjectPlug.Shape.RegularPentagon
{
    public class RegularPentagonInkImp : ShapeInkImpBase
    {
        public RegularPentagonInkImp()
        {
            m_Info = new RegularPentagonInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new RegularPentagonRender(m_InkInfo);

            m_ObjectOperates.Add(new FillColorOperate<ChangeColorControl>(this));
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            // The points are reshaped before the stroke is built, so the stored stroke keeps the
            // pentagon points rather than the raw input.
            StylusPointCollection newPoints = GalvaTor.Common.Shape.Utils.DrawCore.GetPentagon(stylusPoints);
            return new RegularPentagonStroke(newPoints, this);
        }
    }
}
