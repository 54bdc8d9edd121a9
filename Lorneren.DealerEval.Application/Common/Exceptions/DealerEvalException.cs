/*
 * Exception that carries an HTTP status code with its message; the parameterless and status-only
 * constructors leave the message at the base Exception default, and the parameterless one leaves
 * StatusCode at zero.
 */
using System.Net;

namespace Lorneren.DealerEval.Application.Common.Exceptions;

public class DealerEvalException : Exception
{
    public HttpStatusCode StatusCode { get; set; }

    public DealerEvalException(HttpStatusCode statusCode, string message) : base(message)
    {
        StatusCode = statusCode;
    }

    public DealerEvalException(HttpStatusCode statusCode)
    {
        StatusCode = statusCode;
    }

    public DealerEvalException()
    {
    }
}
