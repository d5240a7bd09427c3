/*
 * Wraps a list of strings in one settable property, with no behavior.
 */
namespace GalvaTor.Common.IPlug.Utils
{
    using System.Collections.Generic;

    class ListStrSerialize
    {
        public List<string> StrDatas { get; set; }
    }
}
