/*
 * Defines flag options in which IgnoreAndPopulate combines the Ignore and Populate bits into the
 * value three.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum DefaultValueHandling
    {
        Include = 0,

        Ignore = 1,

        Populate = 2,

        IgnoreAndPopulate = Ignore | Populate
    }
}
