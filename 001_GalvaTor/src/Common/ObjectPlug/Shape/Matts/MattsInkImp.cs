/*
 * Matts ink object: it wires its parts with a MattsRender that shares the ink info, adds a
 * fill-color operation, and builds strokes from reshaped points.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape;
using System.Windows.Input;

namespace GalvaTor.Common.ObjectPlug.Shape.Matts
{
    public class MattsInkImp : ShapeInkImpBase
    {
        public MattsInkImp()
        {
            m_Info = new MattsInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new MattsRender(m_InkInfo);

            m_ObjectOperates.Add(new FillColorOperate<ChangeColorControl>(this));
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            // The stored stroke holds the points GetMatts returns, not the raw captured ones, so
            // later redraws use the reshaped set.
            StylusPointCollection newPoints = GalvaTor.Common.Shape.Utils.DrawCore.GetMatts(stylusPoints);
            return new MattsStroke(newPoints, this);
        }
    }
}
