/*
 * Maps the dealer, DSM and DBM HTTP routes onto MediatR requests, and every route requires an
 * authenticated caller. Each handler either binds its query from the JSON body or builds one from
 * the route, then passes it to SendApiAsync with the request's cancellation token. Searches and
 * the per-manager dealer CSV exports are POSTs because their filters come in the body. The
 * whole-list exports are GETs with an empty query. Sync down combines the body with the caller's
 * Auth0 id from the signed-in principal.
 */
using System.Security.Claims;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Features.DBMs.Queries;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Features.Dealers.Queries;
using Lorneren.DealerEval.Application.Features.DSMs.Queries;
using Lorneren.DealerEval.Web.Corporate.Api;
using MediatR;

namespace Lorneren.DealerEval.Web.Corporate.Endpoints;

/// <summary>Dealers, DSMs and DBMs: the corporate client's IDealerService, IDSMService and IDBMService, and the dealer app's dealer sync down.</summary>
public static class DealerEndpoints
{
    public static void MapDealerEndpoints(this IEndpointRouteBuilder app)
    {
        app.MapPost("api/dealers/search", (SearchDealers.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken)).RequireAuthorization();

        // The int constraint means a segment that isn't an integer doesn't match this route, so
        // routing returns 404 rather than failing to bind.
        app.MapGet("api/dealers/{id:int}", (int id, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetDealer.Query(id), cancellationToken)).RequireAuthorization();

        app.MapGet("api/dealers/export/csv", (ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetDealersCsv.Query(), cancellationToken)).RequireAuthorization();

        // The user is taken from the principal's claims, not from the body, so the query names the
        // signed-in caller whatever the request holds.
        app.MapPost("api/dealers/sync/down", (DealerSyncRequest request, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetDealersForSync.Query(user.GetAuth0Id(), request), cancellationToken)).RequireAuthorization();

        app.MapPost("api/dsms/search", (SearchDSMs.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken)).RequireAuthorization();

        app.MapGet("api/dsms/export/csv", (ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetDSMCsv.Query(), cancellationToken)).RequireAuthorization();

        // The DSM whose dealers are exported is chosen by fields of the posted query, not by the
        // path.
        app.MapPost("api/dsms/dealers/export/csv", (GetDSMDealersCsv.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken)).RequireAuthorization();

        app.MapPost("api/dbms/search", (SearchDBMs.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken)).RequireAuthorization();

        app.MapGet("api/dbms/export/csv", (ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetDBMCsv.Query(), cancellationToken)).RequireAuthorization();

        app.MapPost("api/dbms/dealers/export/csv", (GetDBMDealersCsv.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken)).RequireAuthorization();
    }
}
