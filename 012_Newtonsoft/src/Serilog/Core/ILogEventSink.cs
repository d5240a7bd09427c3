/*
 * Destination that receives each emitted log event.
 */
using Serilog.Events;

namespace Serilog.Core
{
    public interface ILogEventSink
    {
        void Emit(LogEvent logEvent);
    }
}
