/*
 * Ink shape for a regular hexagon. The constructor sets up its info, ink settings, editing and
 * dragging objects, a renderer and a fill-colour operation. CreateStroke stores the hexagon's
 * corner points in the ink info and builds a RegularHexagonStroke from that stored collection.
 */
using System.Windows.Input;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.RegularHexagon
{
    public class RegularHexagonInkImp : ShapeInkImpBase
    {
        public RegularHexagonInkImp() : base()
        {
            m_Info = new RegularHexagonInfo();
            m_InkInfo = new ShapeInkInfoBase();
            m_Editable = new InkEditableBase();
            m_Draggable = new DraggableBase();
            m_Renderer = new RegularHexagonRender(m_InkInfo);
            m_ObjectOperates.Add(new FillColorOperate<IPlug.Controls.ChangeColorControl>(this));
        }

        protected override StrokeBase CreateStroke(StylusPointCollection stylusPoints)
        {
            // Input of any other size, such as a 40-point freehand stroke, is replaced by the
            // computed corner points, which are saved in the ink info. With exactly 6 points, or
            // when no points come back, the collection already in the ink info is used, and the
            // passed points are not read.
            if (stylusPoints.Count != 6)
            {
                var list = DrawCore.GetRegularHexagonPoints(stylusPoints);
                if (list != null)
                {
                    StylusPointCollection spc = new StylusPointCollection();
                    foreach (var item in list)
                    {
                        spc.Add(new StylusPoint(item.X, item.Y));
                    }

                    m_InkInfo.StylusPointCollection = spc;
                }
            }

            return new RegularHexagonStroke(m_InkInfo.StylusPointCollection, this);
        }
    }
}
