/*
 * Runs the rest of the pipeline inside a try and turns an exception thrown further down into a
 * JSON ApiResult failure, with a status chosen by the exception's type. Only exceptions mapped to
 * 500 are logged.
 */
using System.Net;
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Common.Models;

namespace Lorneren.DealerEval.Web.Corporate.Api;

/// <summary>
/// Answers an exception in the ApiResult envelope: validation failures 400 with their messages, the project's
/// exceptions (NotFoundException 404, …) with their own status, anything else 500.
/// </summary>
public class ApiExceptionMiddleware(RequestDelegate next, ILogger<ApiExceptionMiddleware> logger)
{
    public async Task InvokeAsync(HttpContext context)
    {
        try
        {
            await next(context);
        }
        catch (Exception exception) when (!context.Response.HasStarted && !context.RequestAborted.IsCancellationRequested)
        {
            (HttpStatusCode StatusCode, IEnumerable<string> Messages) error = exception switch
            {
                ValidationException e => (HttpStatusCode.BadRequest, e.Errors.Select(f => f.ErrorMessage)),
                DealerEvalException e => (e.StatusCode, [e.Message]),
                FileUploadException e => (HttpStatusCode.BadRequest, [e.Message]),
                BadHttpRequestException e => ((HttpStatusCode)e.StatusCode, [e.Message]),
                _ => (HttpStatusCode.InternalServerError, ["An unexpected error occurred."]),
            };
            // Only the 500 case is logged, with the exception and the request's method and path.
            // The mapped cases send their own message back to the caller instead.
            if (error.StatusCode == HttpStatusCode.InternalServerError)
            {
                logger.LogError(exception, "Unhandled exception on {Method} {Path}", context.Request.Method, context.Request.Path);
            }

            // Clear drops any headers or body the failed handler buffered before the status and
            // envelope are written. The catch filter has already passed over responses that had
            // started, since those can no longer be changed, and aborted requests. In both of
            // those cases the exception keeps propagating.
            context.Response.Clear();
            context.Response.StatusCode = (int)error.StatusCode;
            await context.Response.WriteAsJsonAsync(ApiResult.Fail(error.Messages, error.StatusCode));
        }
    }
}
