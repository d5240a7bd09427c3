/*
 * Lists the kinds of open JSON container: none, object, array or constructor.
 */
using System;

namespace Newtonsoft.Json
{
    internal enum JsonContainerType
    {
        None,
        Object,
        Array,
        Constructor
    }
}
