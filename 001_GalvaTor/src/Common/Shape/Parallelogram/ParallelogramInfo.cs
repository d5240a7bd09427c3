/*
 * Metadata for the parallelogram tool: a fixed identifier, a display name, and normal and clicked
 * icon URIs. It starts inactive but enabled, and TargetType names ParallelogramInkImp as the class
 * to instantiate.
 */
using GalvaTor.Common.ObjectPlug.Shape.Base;
using System;

namespace GalvaTor.Common.Shape.Parallelogram {
    /// <summary>
    /// 平行四边形
    /// </summary>
    public class ParallelogramInfo : ShapeInfoBase {
        public ParallelogramInfo() {
            m_Guid = "D51A3E74-E009-41E0-9E5E-5FD7456E4417";
            m_Name = "平行四边形";
            m_ImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram.png";
            m_ClickImagePath = "pack://application:,,,/GalvaTor;component/Common/Shape/Image/parallelogram-2.png";

            m_IsActive = false;
            m_IsEnable = true;
        }

        public override Type TargetType {
            get {return typeof(ParallelogramInkImp);}
        }
    }
}
