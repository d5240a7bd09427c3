/*
 * Pairs a runtime Type with a string payload in two settable properties, with no behavior.
 */
using System;

namespace GalvaTor.Common.IPlug.Utils
{
    class ObjectSerialize
    {
        public Type ObjectType { get; set; }
        public string ObjectJson { get; set; }
    }
}
