/*
 * Registration data for the rhombus shape: a fixed id and name, toolbar icon paths for the normal
 * and clicked states, starting enabled but not active, with RhombusInkImp as the type created for
 * it.
 */
using System;
using GalvaTor.Common.ObjectPlug.Shape.Base;

namespace GalvaTor.Common.ObjectPlug.Shape.Rhombus
{
    public class RhombusInfo : ShapeInfoBase
    {
        public override Type TargetType => typeof(RhombusInkImp);

        public RhombusInfo() : base()
        {
            m_Guid = "59990176-27D5-4E82-86F4-86F0975CB426";
            m_Name = "菱形";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }
    }
}
