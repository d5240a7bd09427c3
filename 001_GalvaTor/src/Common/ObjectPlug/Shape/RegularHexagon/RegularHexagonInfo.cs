/*
 * Registration data for the regular hexagon shape. It holds a fixed id and name and toolbar icon
 * paths for the normal and clicked states. The shape starts enabled but not active.
 * RegularHexagonInkImp is the type created for it.
 */
using System;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.RegularHexagon
{
    public class RegularHexagonInfo : ShapeInfoBase
    {
        public override Type TargetType => typeof(RegularHexagonInkImp);

        public RegularHexagonInfo() : base()
        {
            m_Guid = "3F4C16E3-1006-43B5-A412-3D898BEFAB58";
            m_Name = "正六边形";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }
    }
}
