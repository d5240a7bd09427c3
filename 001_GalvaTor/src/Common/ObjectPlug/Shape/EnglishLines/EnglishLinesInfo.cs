/*
 * Registration data for the English-lines shape. It holds a fixed id and name and toolbar icon
 * paths for the normal and clicked states. The shape starts enabled but not active.
 * EnglishLinesInkImp is the type created for it.
 */
using System;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.EnglishLines
{
    public class EnglishLinesInfo : ShapeInfoBase
    {
        public override Type TargetType => typeof(EnglishLinesInkImp);

        public EnglishLinesInfo() : base()
        {
            m_Guid = "D12EB416-8312-4BE1-8905-BBCFFAF0DC5B";
            m_Name = "英文线";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }
    }
}
