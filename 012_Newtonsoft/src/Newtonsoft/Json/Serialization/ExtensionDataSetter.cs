/*
 * Delegate that stores one extension-data key and value on an object.
 */
namespace Newtonsoft.Json.Serialization
{
    public delegate void ExtensionDataSetter(object o, string key, object value);
}
