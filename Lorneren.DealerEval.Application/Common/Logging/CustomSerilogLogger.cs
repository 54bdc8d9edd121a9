/*
 * Adapts Microsoft.Extensions.Logging calls to Serilog's static Log. Each call formats its message
 * first and then writes it at the matching Serilog level. Filtering is left to Serilog, since
 * IsEnabled always reports true. Scopes carry no data.
 */
using Microsoft.Extensions.Logging;

namespace Lorneren.DealerEval.Application.Common.Logging;

public class CustomSerilogLogger : ILogger
{
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception,
        Func<TState, Exception, string> formatter)
    {
        // The message is already formatted here, so structured properties from the state reach
        // Serilog only as text.
        var message = formatter(state, exception);
        switch (logLevel)
        {
            // Trace maps to Serilog's Verbose level, and Trace, Debug and Information pass only
            // the message, so any exception given at those levels is dropped.
            case LogLevel.Trace:
                Serilog.Log.Verbose(message);
                break;
            case LogLevel.Debug:
                Serilog.Log.Debug(message);
                break;
            case LogLevel.Information:
                Serilog.Log.Information(message);
                break;
            case LogLevel.Warning:
                Serilog.Log.Warning(exception, message);
                break;
            case LogLevel.Error:
                Serilog.Log.Error(exception, message);
                break;
            // Critical maps to Serilog's Fatal level.
            case LogLevel.Critical:
                Serilog.Log.Fatal(exception, message);
                break;
            // None writes nothing; any value outside the enum throws.
            case LogLevel.None:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null);
        }
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        return true;
    }

    public IDisposable? BeginScope<TState>(TState state)
    {
        return null;
    }
}
