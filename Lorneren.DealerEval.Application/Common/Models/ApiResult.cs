/*
 * Carries the outcome of an application operation as a success flag, a list of messages and an
 * optional HTTP status code, and ApiResult<T> adds a typed payload. Static factories build each
 * shape, so callers rarely set properties directly. Success() and Success(string) leave StatusCode
 * null, while the generic factories default it to 200 and ApiResult<T>.Fail defaults it to 500.
 */
using System.Net;

namespace Lorneren.DealerEval.Application.Common.Models;

public class ApiResult
{
    public bool Succeeded { get; set; }
    /// <summary>
    /// Starts as an empty list, so factories that set no message still give callers a list they can
    /// read or add to without a null check.
    /// </summary>
    public IList<string> Messages { get; set; } = new List<string>();
    
    /// <summary>
    /// Stays null when the result comes from Success() or Success(string), because neither sets a
    /// status.
    /// </summary>
    public HttpStatusCode? StatusCode { get; set; }

    public static ApiResult Fail(HttpStatusCode statusCode)
    {
        return new ApiResult
        {
            Succeeded = false,
            StatusCode = statusCode
        };
    }

    public static ApiResult Fail(string message, HttpStatusCode statusCode)
    {
        return new ApiResult
        {
            Succeeded = false,
            Messages = new List<string> { message },
            StatusCode = statusCode
        };
    }

    public static ApiResult Fail(IEnumerable<string> messages, HttpStatusCode statusCode)
    {
        // messages.ToList() builds a new list, so later changes to the source sequence do not
        // affect the result.
        return new ApiResult
        {
            Succeeded = false,
            Messages = messages.ToList(),
            StatusCode = statusCode
        };
    }

    public static ApiResult Success()
    {
        return new ApiResult { Succeeded = true };
    }

    public static ApiResult Success(string message)
    {
        return new ApiResult
        {
            Succeeded = true,
            Messages = new List<string> { message }
        };
    }

    /// <summary>
    /// Builds the same result as ApiResult&lt;T&gt;.Success, but T is inferred from data, so
    /// callers can write ApiResult.Success(x).
    /// </summary>
    public static ApiResult<T> Success<T>(T data, HttpStatusCode statusCode = HttpStatusCode.OK)
    {
        return new ApiResult<T>
        {
            Succeeded = true,
            Data = data,
            StatusCode = statusCode
        };
    }
}

public class ApiResult<T> : ApiResult
{
    public T? Data { get; init; }

    public static ApiResult<T> Success(T data, HttpStatusCode statusCode = HttpStatusCode.OK)
    {
        return new ApiResult<T>
        {
            Succeeded = true,
            Data = data,
            StatusCode = statusCode
        };
    }
    
    /// <summary>
    /// A payload can travel with a failure; a null or empty message gives an empty Messages list
    /// rather than a list holding one blank entry.
    /// </summary>
    public static ApiResult<T> Fail(T? data, string? message = null, HttpStatusCode statusCode = HttpStatusCode.InternalServerError)
    {
        return new ApiResult<T>
        {
            Succeeded = false,
            Data = data,
            Messages = string.IsNullOrEmpty(message) ? new List<string>() : new List<string>() { message },
            StatusCode = statusCode
        };
    }
}
