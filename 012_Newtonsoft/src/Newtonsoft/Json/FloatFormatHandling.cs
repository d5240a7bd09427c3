/*
 * Lists three ways to write non-finite floats: as strings, as symbols, or as default values.
 */
using System;
using System.ComponentModel;

namespace Newtonsoft.Json
{
    public enum FloatFormatHandling
    {
        String,

        Symbol,

        DefaultValue
    }
}
