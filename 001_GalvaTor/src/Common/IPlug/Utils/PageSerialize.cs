/*
 * Holds a Type, a string and a list of strings as settable properties, with no behavior of its
 * own.
 */
using System;
using System.Collections.Generic;

namespace GalvaTor.Common.IPlug.Utils
{
    class PageSerialize
    {
        public Type PageType { get; set; }
        public string PageJson { get; set; }
        public List<string> ObjectSerializeList { get; set; }
    }
}
