/*
 * Declares the action records for app-wide state: picking a business unit, storing zones and
 * districts, marking the data initialized and requesting the remote load. They carry data only.
 */
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Web.Corporate.Client.State
{
    public static class AppStateActions
    {
        public record SetBusinessUnit(BusinessUnits businessUnit);

        public record SetDataInitialized();

        public record SetData(List<ZoneViewModel> zones, List<DistrictViewModel> districts);

        public record InitializeRemoteData();
    }
}
