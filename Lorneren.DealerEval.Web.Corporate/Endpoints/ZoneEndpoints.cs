/*
 * Maps the zone list and district search onto MediatR requests, both requiring an authenticated
 * caller.
 */
using Lorneren.DealerEval.Application.Features.Districts.Queries;
using Lorneren.DealerEval.Application.Features.Zones.Queries;
using Lorneren.DealerEval.Web.Corporate.Api;
using MediatR;

namespace Lorneren.DealerEval.Web.Corporate.Endpoints;

public static class ZoneEndpoints
{
    public static void MapZoneEndpoints(this IEndpointRouteBuilder app)
    {
        app.MapGet("api/zones", (ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetAllZones.Query(), cancellationToken)).RequireAuthorization();

        // Districts are searched with a posted query body, while zones are listed whole.
        app.MapPost("api/districts/search", (SearchDistricts.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken)).RequireAuthorization();
    }
}
