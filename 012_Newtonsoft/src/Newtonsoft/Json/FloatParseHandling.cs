/*
 * Chooses whether floating-point numbers are read as double or as decimal values.
 */
using System;

namespace Newtonsoft.Json
{
    public enum FloatParseHandling
    {
        Double = 0,

        Decimal = 1
    }
}
