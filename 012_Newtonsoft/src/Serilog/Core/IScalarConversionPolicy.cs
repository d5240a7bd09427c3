/*
 * Policy that may convert a value into a scalar log property value.
 */
using Serilog.Events;

namespace Serilog.Core
{
    public interface IScalarConversionPolicy
    {
        bool TryConvertToScalar(object value, ILogEventPropertyValueFactory propertyValueFactory, out ScalarValue result);
    }
}
