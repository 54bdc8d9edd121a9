/*
 * Action records for app state, nested under an abstract class that only groups them.
 * InitializeRemoteData triggers the loading effect, and SetData and SetDataInitialized follow from
 * it.
 */
using System.Collections.Generic;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Web.Corporate.Client.State;

public abstract class AppStateActions
{
    public record InitializeRemoteData;
    public record SetBusinessUnit(BusinessUnits businessUnit);
    public record SetData(List<ZoneViewModel> zones, List<DistrictViewModel> districts);
    public record SetDataInitialized;
}
