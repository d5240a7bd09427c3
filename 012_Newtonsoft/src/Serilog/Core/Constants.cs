/*
 * Holds the property name used for a log event's source context.
 */
namespace Serilog.Core
{
    public static class Constants
    {
        public const string SourceContextPropertyName = "SourceContext";
    }
}
