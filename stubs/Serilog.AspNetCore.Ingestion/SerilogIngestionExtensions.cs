// Stand-in for Serilog.AspNetCore.Ingestion (not served): UseSerilogIngestion() takes the batches of log events that
// the browser's Serilog.Sinks.BrowserHttp posts to /ingest (compact JSON, one event a line) and writes each event to
// the server's Serilog log.
using Serilog;
using Serilog.Formatting.Compact.Reader;

namespace Serilog.AspNetCore.Ingestion;

public static class SerilogIngestionExtensions
{
    public static IApplicationBuilder UseSerilogIngestion(this IApplicationBuilder app, string path = "/ingest")
    {
        return app.Use(async (context, next) =>
        {
            if (!HttpMethods.IsPost(context.Request.Method) || context.Request.Path != path)
            {
                await next(context);
                return;
            }

            using var body = new StreamReader(context.Request.Body);
            var events = new LogEventReader(new StringReader(await body.ReadToEndAsync(context.RequestAborted)));
            try
            {
                while (events.TryRead(out var logEvent))
                {
                    Log.Write(logEvent);
                }
            }
            catch (Exception exception) when (exception is InvalidDataException or Newtonsoft.Json.JsonException)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            context.Response.StatusCode = StatusCodes.Status201Created;
            await context.Response.WriteAsJsonAsync(new { MinimumLevelAccepted = (string?)null });
        });
    }
}
