using Lorneren.DealerEval.Application.Common.Models;
using MediatR;

namespace Lorneren.DealerEval.Web.Corporate.Api;

public static class ApiResponses
{
    /// <summary>Sends the request through MediatR and answers 200 with its result in the ApiResult envelope.</summary>
    public static async Task<IResult> SendApiAsync<TResponse>(this ISender sender, IRequest<TResponse> request, CancellationToken cancellationToken) =>
        TypedResults.Ok(ApiResult<TResponse>.Success(await sender.Send(request, cancellationToken)));

    /// <summary>Sends a request that returns nothing and answers 200 with a succeeded ApiResult.</summary>
    public static async Task<IResult> SendApiAsync(this ISender sender, IRequest request, CancellationToken cancellationToken)
    {
        await sender.Send(request, cancellationToken);
        return TypedResults.Ok(ApiResult.Success());
    }
}
