using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

/// <summary>What the dealer and user upload merges share: zones and districts by name, business units by name.</summary>
internal static class UploadMerge
{
    /// <summary>The id of the zone of this name, adding the zone when it is missing; null for no name.</summary>
    public static async Task<int?> ZoneIdAsync(DealerEvalServerContext context, string? zoneName, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(zoneName))
        {
            return null;
        }

        var zone = await context.Zones.FirstOrDefaultAsync(z => z.ZoneName == zoneName, cancellationToken);
        if (zone is null)
        {
            zone = context.Zones.Add(new Zone { ZoneName = zoneName }).Entity;
            await context.SaveChangesAsync(cancellationToken);
        }

        return zone.ZoneId;
    }

    /// <summary>The id of the district of this name in the zone of this name, adding either when missing; null for no name.</summary>
    public static async Task<int?> DistrictIdAsync(DealerEvalServerContext context, string? zoneName, string? districtName, CancellationToken cancellationToken)
    {
        var zoneId = await ZoneIdAsync(context, zoneName, cancellationToken);
        if (zoneId is null || string.IsNullOrWhiteSpace(districtName))
        {
            return null;
        }

        var district = await context.Districts.FirstOrDefaultAsync(d => d.ZoneId == zoneId && d.DistrictName == districtName, cancellationToken);
        if (district is null)
        {
            district = context.Districts.Add(new District { ZoneId = zoneId.Value, DistrictName = districtName }).Entity;
            await context.SaveChangesAsync(cancellationToken);
        }

        return district.DistrictId;
    }

    /// <summary>The business units named in a list such as "Powersports, Marine" (separated by commas, semicolons or bars).</summary>
    public static List<int> BusinessUnitIds(string? names) =>
        (names ?? string.Empty).Split([',', ';', '|'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(name => BusinessUnits.TryFromName(name, ignoreCase: true, out var unit) ? unit.Value : 0)
            .Where(id => id != 0)
            .Distinct()
            .ToList();
}
