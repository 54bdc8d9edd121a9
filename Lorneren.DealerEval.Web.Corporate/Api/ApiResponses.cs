using Lorneren.DealerEval.Application.Common.Models;
using MediatR;

namespace Lorneren.DealerEval.Web.Corporate.Api;

public static class ApiResponses
{
    /// <summary>
    /// Sends the request through MediatR and answers 200 with its result in the ApiResult envelope; a command that returns
    /// Unit answers without data (the client reads some of these as ApiResult&lt;Guid&gt;, which an empty "data" object would fail).
    /// </summary>
    public static async Task<IResult> SendApiAsync<TResponse>(this ISender sender, IRequest<TResponse> request, CancellationToken cancellationToken)
    {
        var response = await sender.Send(request, cancellationToken);
        return response is Unit ? TypedResults.Ok(ApiResult.Success()) : TypedResults.Ok(ApiResult<TResponse>.Success(response));
    }

    /// <summary>Sends a request that returns nothing and answers 200 with a succeeded ApiResult.</summary>
    public static async Task<IResult> SendApiAsync(this ISender sender, IRequest request, CancellationToken cancellationToken)
    {
        await sender.Send(request, cancellationToken);
        return TypedResults.Ok(ApiResult.Success());
    }
}
