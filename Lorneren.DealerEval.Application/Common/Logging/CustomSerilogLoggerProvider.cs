/*
 * Logger provider that ignores the category name and returns a new CustomSerilogLogger on every
 * call.
 */
using Microsoft.Extensions.Logging;

namespace Lorneren.DealerEval.Application.Common.Logging;

public class CustomSerilogLoggerProvider : ILoggerProvider
{
    public ILogger CreateLogger(string categoryName)
    {
        return new CustomSerilogLogger();
    }

    public void Dispose()
    {
    }
}
