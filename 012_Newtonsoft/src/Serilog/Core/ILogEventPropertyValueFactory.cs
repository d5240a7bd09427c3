/*
 * Builds a log property value and can optionally destructure complex objects.
 */
using Serilog.Events;

namespace Serilog.Core
{
    public interface ILogEventPropertyValueFactory
    {
        LogEventPropertyValue CreatePropertyValue(object value, bool destructureObjects = false);
    }
}
