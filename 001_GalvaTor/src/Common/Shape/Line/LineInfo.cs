/*
 * Metadata for the solid-line tool: a fixed identifier, a display name, and normal and clicked
 * icon URIs. It is inactive but enabled at start, and TargetType names LineInkImp as the class
 * created for it.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;

namespace GalvaTor.Common.Shape.Line {
    /// <summary>
    /// 直线对象信息
    /// </summary>
    public class LineInfo : ShapeInfoBase {
        public LineInfo() {
            m_Guid = "809D3CB6-1B86-4DD6-BD48-C01FC47AF5AB";
            m_Name = "实线";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/line.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/line-2.png";

            m_IsActive = false;
            m_IsEnable = true;
        }

        public override Type TargetType {
            get {return typeof(LineInkImp);}
        }
    }
}
