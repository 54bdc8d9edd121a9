using System.Net;
using Lorneren.DealerEval.Application.Common.Models;
using Microsoft.AspNetCore.Antiforgery;

namespace Lorneren.DealerEval.Web.Corporate.Api;

/// <summary>
/// Antiforgery for the API: every GET that reaches it (index.html, api/user, …) hands the browser a request token in
/// the JS-readable cookie XSRF-TOKEN (read by the client's getAntiForgeryToken()); a POST, PUT, PATCH or DELETE under
/// /api must send it back in the X-XSRF-TOKEN header (or a form field), unless its endpoint has DisableAntiforgery().
/// </summary>
public class ApiAntiforgeryMiddleware(RequestDelegate next, IAntiforgery antiforgery)
{
    public const string CookieName = "XSRF-TOKEN";
    public const string HeaderName = "X-XSRF-TOKEN";

    public async Task InvokeAsync(HttpContext context)
    {
        var method = context.Request.Method;
        if (HttpMethods.IsGet(method))
        {
            var tokens = antiforgery.GetAndStoreTokens(context);
            context.Response.Cookies.Append(CookieName, tokens.RequestToken!,
                new CookieOptions { HttpOnly = false, SameSite = SameSiteMode.Strict, Secure = context.Request.IsHttps });
        }
        else if ((HttpMethods.IsPost(method) || HttpMethods.IsPut(method) || HttpMethods.IsPatch(method) || HttpMethods.IsDelete(method))
                 && context.Request.Path.StartsWithSegments("/api")
                 && context.GetEndpoint()?.Metadata.GetMetadata<IAntiforgeryMetadata>() is not { RequiresValidation: false }
                 && !await antiforgery.IsRequestValidAsync(context))
        {
            context.Response.StatusCode = StatusCodes.Status400BadRequest;
            await context.Response.WriteAsJsonAsync(ApiResult.Fail("The antiforgery token is missing or invalid.", HttpStatusCode.BadRequest));
            return;
        }

        await next(context);
    }
}
