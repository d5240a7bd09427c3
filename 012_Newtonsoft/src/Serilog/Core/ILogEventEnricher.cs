/*
 * Adds properties to a log event, building them through the given property factory.
 */
using Serilog.Events;

namespace Serilog.Core
{
    public interface ILogEventEnricher
    {
        void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory);
    }
}
