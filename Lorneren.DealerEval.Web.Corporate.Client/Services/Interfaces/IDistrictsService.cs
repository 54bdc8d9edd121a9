/*
 * Declares a district search that returns a plain list rather than a paged result for a given
 * SearchDistricts query.
 */
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.Districts.Queries;
using System.Collections.Generic;
using System.Threading;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface IDistrictsService
{
    Task<List<DistrictViewModel>> SearchDistrictsAsync(SearchDistricts.Query query, CancellationToken cancellationToken);
}
