/*
 * Registration data for the pentagram shape. It holds a fixed id and name and toolbar icon paths
 * for the normal and clicked states. The shape starts enabled but not active. PentagramInkImp is
 * the type created for it.
 */
using System;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.ObjectPlug.Shape.Base;
using GalvaTor.Common.Shape;
using GalvaTor.Common.Shape.Utils;

namespace GalvaTor.Common.ObjectPlug.Shape.Pentagram
{
    public class PentagramInfo : ShapeInfoBase
    {
        public override Type TargetType => typeof(PentagramInkImp);

        public PentagramInfo() : base()
        {
            m_Guid = "5302C5B6-2FA9-4123-880F-BFD9F42DE6CB";
            m_Name = "五角星型";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }
    }
}
