/*
 * Decides for each log event whether that event is enabled.
 */
using Serilog.Events;

namespace Serilog.Core
{
    public interface ILogEventFilter
    {
        bool IsEnabled(LogEvent logEvent);
    }
}
