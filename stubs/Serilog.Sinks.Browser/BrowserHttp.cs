// Stands in for the Serilog.Sinks.BrowserHttp package (not served): WriteTo.BrowserHttp posts batched log events to an
// endpoint as compact JSON lines (CLEF, content type application/vnd.serilog.clef). If the endpoint answers with
// {"MinimumLevelAccepted": "<level>"}, the control level switch is set to that level.
using System.Text;
using System.Text.Json;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Compact;

namespace Serilog;

public static class LoggerConfigurationBrowserHttpExtensions
{
    public static LoggerConfiguration BrowserHttp(
        this LoggerSinkConfiguration loggerSinkConfiguration,
        string endpointUrl,
        LoggingLevelSwitch? controlLevelSwitch = null)
    {
        return loggerSinkConfiguration.Sink(
            new BrowserHttpSink(endpointUrl, controlLevelSwitch),
            new BatchingOptions { BatchSizeLimit = 1000, BufferingTimeLimit = TimeSpan.FromSeconds(2) });
    }

    private sealed class BrowserHttpSink(string endpointUrl, LoggingLevelSwitch? controlLevelSwitch) : IBatchedLogEventSink
    {
        private readonly HttpClient _httpClient = new();
        private readonly CompactJsonFormatter _formatter = new();

        public async Task EmitBatchAsync(IReadOnlyCollection<LogEvent> batch)
        {
            var payload = new StringWriter();
            foreach (var logEvent in batch)
            {
                _formatter.Format(logEvent, payload);
            }

            var content = new StringContent(payload.ToString(), Encoding.UTF8, "application/vnd.serilog.clef");
            var response = await _httpClient.PostAsync(endpointUrl, content);
            response.EnsureSuccessStatusCode();

            if (controlLevelSwitch != null)
            {
                var body = await response.Content.ReadAsStringAsync();
                if (!body.StartsWith('{'))
                {
                    return;
                }

                using var answer = JsonDocument.Parse(body);
                var level = answer.RootElement.EnumerateObject()
                    .FirstOrDefault(p => p.Name.Equals("MinimumLevelAccepted", StringComparison.OrdinalIgnoreCase)).Value;
                if (level.ValueKind == JsonValueKind.String && Enum.TryParse<LogEventLevel>(level.GetString(), out var minimumLevel))
                {
                    controlLevelSwitch.MinimumLevel = minimumLevel;
                }
            }
        }
    }
}
