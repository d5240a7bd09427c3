/*
 * Base info for pen tools: it puts every pen info in the pen category and fills Version lazily on
 * first read.
 */
using GalvaTor.Common.IPlug.Bases;
using System;

namespace GalvaTor.Common.ObjectPlug.Pen.Base
{
    public abstract class PenInfoBase : InfoBase
    {
        public PenInfoBase()
        {
            m_Category = "画笔";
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
