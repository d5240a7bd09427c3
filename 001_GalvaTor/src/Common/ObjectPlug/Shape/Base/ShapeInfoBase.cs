/*
 * Base info for shape tools: it sets the shape category and fills Version lazily on first read.
 */
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces;

namespace GalvaTor.Common.ObjectPlug.Shape.Base
{
    public abstract class ShapeInfoBase : InfoBase
    {
        public ShapeInfoBase()
        {
            m_Category = "图形";
        }

        public override int? Version
        {
            get
            {
                // GetVersion runs only while m_Version has no value, so once it is set later reads
                // return it directly.
                if (!m_Version.HasValue)
                {
                    GetVersion();
                }
                return m_Version;
            }
        }
    }
}
