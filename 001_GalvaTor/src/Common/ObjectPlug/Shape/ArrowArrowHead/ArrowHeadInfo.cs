/*
 * Registers the arrow shape tool with its identifier, display name and icons. It starts inactive
 * but enabled, and names ArrowHeadInkImp as the ink class TargetType creates.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;

namespace GalvaTor.Common.ObjectPlug.Shape.ArrowArrowHead
{
    public class ArrowHeadInfo : ShapeInfoBase
    {
        public ArrowHeadInfo()
        {
            m_Guid = "653AF81A-C973-49CF-BFD8-D5SDFEE281E5D5";
            m_Name = "箭头";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/arrow.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/arrow-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }

        public override Type TargetType
        {
            get => typeof(ArrowHeadInkImp);
        }
    }
}
