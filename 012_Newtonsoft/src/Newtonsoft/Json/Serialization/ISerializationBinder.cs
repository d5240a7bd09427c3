/*
 * Maps both ways between a Type and its assembly name and type name strings.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
    public interface ISerializationBinder
    {
        Type BindToType(string assemblyName, string typeName);

        void BindToName(Type serializedType, out string assemblyName, out string typeName);
    }
}
