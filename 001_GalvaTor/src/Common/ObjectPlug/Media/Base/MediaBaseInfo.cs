/*
 * Base info for media types whose Version is filled on first read: while m_Version is null,
 * GetVersion is called before the value is returned.
 */
using GalvaTor.Common.IPlug.Bases;

namespace GalvaTor.Common.ObjectPlug.Media.Base
{
    public abstract class MediaBaseInfo : InfoBase
    {
        public override int? Version
        {
            get
            {
                if (m_Version == null)
                {
                    GetVersion();
                }

                return m_Version;
            }
        }
    }
}
