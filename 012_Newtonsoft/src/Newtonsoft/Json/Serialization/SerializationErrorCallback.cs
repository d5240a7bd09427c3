/*
 * Works like the serialization callback but also passes an ErrorContext describing the failure.
 */
using System.Runtime.Serialization;

namespace Newtonsoft.Json.Serialization
{
    public delegate void SerializationErrorCallback(object o, StreamingContext context, ErrorContext errorContext);
}
