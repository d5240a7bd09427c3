/*
 * Registers the pencil pen tool with a fixed identifier, a display name, and normal and clicked
 * icons. It starts inactive but enabled, and TargetType names StandradInkImp as the ink class to
 * create.
 */
using System;
using GalvaTor.Common.ObjectPlug.Pen.Base;

namespace GalvaTor.Common.ObjectPlug.Pen.Standrad
{
    public class StandradInfo : PenInfoBase
    {
        public StandradInfo()
        {
            m_Guid = "268E3C03-1108-4D67-A64D-C1FD4C94E2B1";
            m_Name = "铅笔";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/ObjectPlug/Pen/Image/pencil.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/ObjectPlug/Pen/Image/pencil-2.png";
            m_IsActive = false;
            m_IsEnable = true;
        }

        public override Type TargetType
        {
            get => typeof(StandradInkImp);
        }
    }
}
