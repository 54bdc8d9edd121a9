/*
 * Declares one call that returns a list of zones and takes no filter, only a cancellation token.
 */
using Lorneren.DealerEval.Application.Features.Zones.Models;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface IZonesService
{
    Task<List<ZoneViewModel>> GetAllZonesAsync(CancellationToken cancellationToken);
}
