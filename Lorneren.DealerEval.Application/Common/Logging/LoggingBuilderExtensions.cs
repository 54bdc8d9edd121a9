/*
 * Adds CustomSerilogLoggerProvider as a singleton ILoggerProvider alongside any providers already
 * registered, and returns the builder so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Lorneren.DealerEval.Application.Common.Logging;

public static class LoggingBuilderExtensions
{
    public static ILoggingBuilder AddCustomSerilog(this ILoggingBuilder loggingBuilder)
    {
        loggingBuilder.Services.AddSingleton<ILoggerProvider, CustomSerilogLoggerProvider>(services =>
        {
            return new CustomSerilogLoggerProvider();
        });

        return loggingBuilder;
    }
}
