/*
 * Names the lowest and highest log levels as Verbose and Fatal.
 */
namespace Serilog.Events
{
    public static class LevelAlias
    {
        public const LogEventLevel Minimum = LogEventLevel.Verbose;

        public const LogEventLevel Maximum = LogEventLevel.Fatal;
    }
}
