/*
 * Describes a DSM user for display: account, name, last login, zone, district, role, business
 * units and dealer compliance counts. It also publishes named sort keys for two list row shapes,
 * DSMList and DSMListByBusinessUnit. Each static Sort pairs a lowercase label with a selector on
 * the row, so a caller can choose an ordering by label alone. FullName is computed on every read
 * from the two name parts.
 */
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Application.Features.Districts.Models;

namespace Lorneren.DealerEval.Application.Features.DSMs.Models;

public class DSMViewModel : ISortOn<DSMList>, ISortOn<DSMListByBusinessUnit>
{
    /// <summary>
    /// The key is last name, a space, then first name, so rows order by surname and then by first
    /// name among equal surnames.
    /// </summary>
    public static readonly Sort<DSMList> NameSort = new("name", item => item.LastName + " " + item.FirstName);
    public static readonly Sort<DSMList> LastLoginSort = new("lastlogin", item => item.LastLogin);
    public static readonly Sort<DSMList> CompliantSort = new("compliant", item => item.Compliant);
    public static readonly Sort<DSMList> NotCompliantSort = new("notcompliant", item => item.NotCompliant);
    public static readonly Sort<DSMList> OverrideSort = new("override", item => item.Override);
    public static readonly Sort<DSMList> NoRecordSort = new("norecord", item => item.NoRecord);
    /// <summary>
    /// These labels match the DSMList labels, so the same label picks the matching column in either
    /// row shape; "zone" and "district" exist only in this set.
    /// </summary>
    public static readonly Sort<DSMListByBusinessUnit> NameByBUSort = new("name", item => item.LastName + " " + item.FirstName);
    public static readonly Sort<DSMListByBusinessUnit> ZoneByBUSort = new("zone", item => item.ZoneName);
    public static readonly Sort<DSMListByBusinessUnit> DistrictByBUSort = new("district", item => item.DistrictName);
    public static readonly Sort<DSMListByBusinessUnit> LastLoginByBUSort = new("lastlogin", item => item.LastLogin);
    public static readonly Sort<DSMListByBusinessUnit> CompliantByBUSort = new("compliant", item => item.Compliant);
    public static readonly Sort<DSMListByBusinessUnit> NotCompliantByBUSort = new("notcompliant", item => item.NotCompliant);
    public static readonly Sort<DSMListByBusinessUnit> OverrideByBUSort = new("override", item => item.Override);
    public static readonly Sort<DSMListByBusinessUnit> NoRecordByBUSort = new("norecord", item => item.NoRecord);
    public int UserAccountId { get; init; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public DateTime? LastLoginDateUtc { get; set; }
    public ZoneViewModel? Zone { get; set; }
    public DistrictViewModel? District { get; set; }
    public Roles Role { get; set; }
    /// <summary>
    /// Starts as an empty list rather than null, so callers can add business units without a null
    /// check.
    /// </summary>
    public List<BusinessUnits> BusinessUnits { get; set; } = new List<BusinessUnits>();
    public int? TotalDealers { get; set; }
    /// <summary>
    /// The counts are nullable, so a count that was never set stays null instead of reading as
    /// zero.
    /// </summary>
    public int? Compliant { get; set; }
    public int? NotCompliant { get; set; }
    public int? Override { get; set; }
    public int? NoRecord { get; set; }
    public string FullName
    {
        // Only null parts are dropped before joining. FirstName "Ann" with LastName null gives
        // "Ann", and both null gives an empty string. An empty, non-null FirstName is still
        // joined, which leaves a leading space.
        get { return string.Join(" ", new[] { FirstName, LastName }.Where(x => x is not null)); }
    }
}
