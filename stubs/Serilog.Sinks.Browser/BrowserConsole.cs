// Stands in for the Serilog.Sinks.BrowserConsole package (not served): WriteTo.BrowserConsole writes each event as a
// line of text to the browser console (.NET's Console in WebAssembly; errors and fatal events to console.error).
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Display;

namespace Serilog;

public static class LoggerConfigurationBrowserConsoleExtensions
{
    public static LoggerConfiguration BrowserConsole(
        this LoggerSinkConfiguration loggerSinkConfiguration,
        LogEventLevel restrictedToMinimumLevel = LevelAlias.Minimum)
    {
        return loggerSinkConfiguration.Sink(new BrowserConsoleSink(), restrictedToMinimumLevel);
    }

    private sealed class BrowserConsoleSink : ILogEventSink
    {
        private readonly MessageTemplateTextFormatter _formatter =
            new("[{Timestamp:HH:mm:ss} {Level:u3}] {SourceContext} {Message:lj}{NewLine}{Exception}");

        public void Emit(LogEvent logEvent)
        {
            var writer = new StringWriter();
            _formatter.Format(logEvent, writer);
            var text = writer.ToString().TrimEnd();

            if (logEvent.Level >= LogEventLevel.Error)
            {
                Console.Error.WriteLine(text);
            }
            else
            {
                Console.WriteLine(text);
            }
        }
    }
}
