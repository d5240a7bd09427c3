/*
 * Lists three date parse options: leave strings alone, or read them as DateTime or DateTimeOffset.
 */
using System;

namespace Newtonsoft.Json
{
    public enum DateParseHandling
    {
        None,

        DateTime,

        DateTimeOffset
    }
}
