/*
 * Lists six log severities, numbered from Verbose at zero to Fatal at five.
 */
namespace Serilog.Events
{
    public enum LogEventLevel
    {
        Verbose = 0,
        Debug = 1,
        Information = 2,
        Warning = 3,
        Error = 4,
        Fatal = 5,
    }
}
