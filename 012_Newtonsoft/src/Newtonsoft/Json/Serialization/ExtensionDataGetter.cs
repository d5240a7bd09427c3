/*
 * Delegate that returns an object's extension data as a sequence of key/value pairs.
 */
using System.Collections.Generic;

namespace Newtonsoft.Json.Serialization
{
    public delegate IEnumerable<KeyValuePair<object, object>> ExtensionDataGetter(object o);
}
