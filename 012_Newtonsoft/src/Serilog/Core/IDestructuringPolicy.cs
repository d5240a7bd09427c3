/*
 * Policy that may turn a value into a structured log property value, returning whether it handled
 * the value.
 */
using Serilog.Events;

namespace Serilog.Core
{
    public interface IDestructuringPolicy
    {
        bool TryDestructure(object value, ILogEventPropertyValueFactory propertyValueFactory,
            out LogEventPropertyValue result);
    }
}
