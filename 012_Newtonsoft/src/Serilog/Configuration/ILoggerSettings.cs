/*
 * Settings source that applies itself to a LoggerConfiguration.
 */
namespace Serilog.Configuration
{
    public interface ILoggerSettings
    {
        void Configure(LoggerConfiguration loggerConfiguration);
    }
}
