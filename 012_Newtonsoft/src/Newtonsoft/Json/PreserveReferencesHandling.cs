/*
 * Defines flag options in which All combines the Objects and Arrays bits into the value three.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum PreserveReferencesHandling
    {
        None = 0,

        Objects = 1,

        Arrays = 2,

        All = Objects | Arrays
    }
}
