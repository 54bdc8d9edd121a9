/*
 * A DealerEvalException fixed to HTTP 404, plus a guard helper that throws it with the text
 * "{name} not found" when a value is null.
 */
using System.Net;

namespace Lorneren.DealerEval.Application.Common.Exceptions;

public class NotFoundException : DealerEvalException
{
    public NotFoundException() : base(HttpStatusCode.NotFound, "Not Found")
    {
    }

    public NotFoundException(string message) : base(HttpStatusCode.NotFound, message)
    {
    }

    public static void ThrowIfNull<T>(T obj, string name)
    {
        if (obj is null)
        {
            throw new NotFoundException($"{name} not found");
        }
    }
}
