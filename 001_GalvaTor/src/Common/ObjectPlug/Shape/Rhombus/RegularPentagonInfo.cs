/*
 * Registration data for the regular pentagon shape. It lives in the Rhombus namespace but names
 * RegularPentagonInkImp as its type. It holds a fixed id and name and toolbar icon paths, and
 * starts enabled but not active.
 */
using System;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.ObjectPlug.Shape.RegularPentagon;

namespace GalvaTor.Common.ObjectPlug.Shape.Rhombus
{
    public class RegularPentagonInfo : ShapeInfoBase
    {
        public override Type TargetType => typeof(RegularPentagonInkImp);

        public RegularPentagonInfo() : base()
        {
            m_Guid = "A08CFEE8-D225-4359-8CC0-6F831C04C13C";
            m_Name = "正五边形";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }
    }
}
