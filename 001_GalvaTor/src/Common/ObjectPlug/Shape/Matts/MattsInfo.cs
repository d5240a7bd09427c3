/*
 * Registers the Matts shape tool with its identifier, display name and icons. It starts inactive
 * but enabled, with MattsInkImp as the TargetType to create.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;

namespace GalvaTor.Common.ObjectPlug.Shape.Matts
{
    public class MattsInfo: ShapeInfoBase
    {
        public MattsInfo()
        {
            m_Guid = "1A3E2762-232D-4A28-BD57-907946E73251";
            m_Name = "田字格";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }

        public override Type TargetType
        {
            get => typeof(MattsInkImp);
        }
    }
}
