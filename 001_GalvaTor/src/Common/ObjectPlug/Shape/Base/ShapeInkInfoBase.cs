/*
 * Shape ink info that clears m_CanEraserPoint, so shapes cannot be point-erased.
 */
using GalvaTor.Common.IPlug.Bases;

namespace GalvaTor.Common.ObjectPlug.Shape.Base
{
    public class ShapeInkInfoBase: ObjectInkInfoBase
    {
        public ShapeInkInfoBase()
        {
            m_CanEraserPoint = false;
        }
    }
}
