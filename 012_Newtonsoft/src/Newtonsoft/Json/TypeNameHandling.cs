/*
 * Defines flags in which All combines Objects and Arrays as three, while Auto is the separate bit
 * four.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum TypeNameHandling
    {
        None = 0,

        Objects = 1,

        Arrays = 2,

        All = 3,

        Auto = 4
    }
}
