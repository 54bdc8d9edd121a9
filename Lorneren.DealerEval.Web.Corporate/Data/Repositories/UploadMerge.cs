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

    /// <summary>The id of the district of this name in the zone, adding it when missing; null for no zone or no name.</summary>
    public static async Task<int?> DistrictIdAsync(DealerEvalServerContext context, int? zoneId, string? districtName, CancellationToken cancellationToken)
    {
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

    /// <summary>Makes the collection hold one item per id: removes the items of other ids and adds those missing.</summary>
    public static void Replace<T>(ICollection<T> items, IReadOnlyCollection<int> ids, Func<T, int> idOf, Func<int, T> create)
    {
        foreach (var item in items.Where(i => !ids.Contains(idOf(i))).ToList())
        {
            items.Remove(item);
        }

        foreach (var id in ids.Where(id => items.All(i => idOf(i) != id)))
        {
            items.Add(create(id));
        }
    }
}
