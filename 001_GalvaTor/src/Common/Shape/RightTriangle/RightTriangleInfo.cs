/*
 * Describes the right-triangle shape entry: a fixed identifier, a display name, normal and clicked
 * icons as WPF pack URIs into the GalvaTor assembly, a state that starts inactive but enabled, and
 * TargetType, which names RightTriangleInkImp as the class that builds the strokes.
 */
using GalvaTor.Common.IPlug.Controls;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape.Utils;
using GalvaTor.Common.Utils;
using System;

namespace GalvaTor.Common.Shape.RightTriangle
{
    public class RightTriangleInfo : ShapeInfoBase
    {
        public RightTriangleInfo()
        {
            this.m_Guid = "54D7E441-92C4-4C58-924D-3B66EAB39DFE";
            this.m_Name = "直角三角形";
            this.m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/triangle.png";
            this.m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/triangle-2.png";
            this.m_IsActive = false;
            this.m_IsEnable = true;
        }
        public override Type TargetType
        {
            get
            {
                return typeof(RightTriangleInkImp);
            }
        }
    }
}
