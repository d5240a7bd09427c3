/*
 * Defines the flag choice for nulls during a merge, with Ignore as zero and Merge as one.
 */
using System;

namespace Newtonsoft.Json.Linq
{
    [Flags]
    public enum MergeNullValueHandling
    {
        Ignore = 0,

        Merge = 1
    }
}
