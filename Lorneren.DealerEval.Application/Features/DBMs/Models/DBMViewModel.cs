/*
 * Describes one DBM user for display: name, last login, business units, zone and per-status dealer
 * counts. It also defines static sort keys for two list row shapes, DBMList and
 * DBMListByBusinessUnit, through ISortOn. Each key pairs a lowercase label with a selector that
 * reads the value from a row.
 */
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Features.DBMs.Models;

public class DBMViewModel : ISortOn<DBMList>, ISortOn<DBMListByBusinessUnit>
{
    public int UserAccountId { get; init; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    /// <summary>
    /// Joins only the non-null parts with a space. FirstName "Ann" with LastName null gives "Ann",
    /// and both null gives an empty string. An empty but non-null part is kept, so "" and "Smith"
    /// give " Smith".
    /// </summary>
    public string FullName => string.Join(" ", new[] { FirstName, LastName }.Where(x => x != null));
    public DateTime? LastLoginDateUtc { get; set; }
    /// <summary>
    /// Starts as an empty list, so callers can add units without a null check unless the list is
    /// replaced.
    /// </summary>
    public List<BusinessUnits> BusinessUnits { get; set; } = new List<BusinessUnits>();
    public ZoneViewModel Zone { get; set; }
    public int? TotalDealers { get; set; }
    public int? Compliant { get; set; }
    public int? NotCompliant { get; set; }
    public int? Override { get; set; }
    public int? NoRecord { get; set; }

    #region Sorting

    #region User View
    /// <summary>
    /// The key puts the last name first so rows order by surname, then given name. Concatenation
    /// turns a null into an empty string, so a missing LastName gives a key that starts with a
    /// space, such as " Ann".
    /// </summary>
    public static readonly Sort<DBMList> NameSort =
        new("name", item => item.LastName + " " + item.FirstName );
    public static readonly Sort<DBMList> LastLoginSort =
        new("lastlogin", item => item.LastLogin );
    /// <summary>
    /// A null count becomes 0, so DBMs with no count sort together with DBMs whose count is zero;
    /// the next three keys follow the same rule.
    /// </summary>
    public static readonly Sort<DBMList> CompliantSort =
        new("compliant", item => item.Compliant ?? 0 );
    public static readonly Sort<DBMList> NotCompliantSort =
        new("notcompliant", item => item.NotCompliant ?? 0 );
    public static readonly Sort<DBMList> OverrideSort =
        new("override", item => item.Override ?? 0 );
    public static readonly Sort<DBMList> NoRecordSort =
        new("norecord", item => item.NoRecord ?? 0 );
    #endregion

    #region BU View
    /// <summary>
    /// Reuses the user view's labels for the business-unit row type and adds "zone", so a label
    /// resolves differently depending on which row type is being sorted.
    /// </summary>
    public static readonly Sort<DBMListByBusinessUnit> NameByBUSort =
        new("name", item => item.LastName + " " + item.FirstName );
    public static readonly Sort<DBMListByBusinessUnit> LastLoginByBUSort =
        new("lastlogin", item => item.LastLogin );
    /// <summary>
    /// ZoneName is not coalesced, so a null zone name stays null in the sort key.
    /// </summary>
    public static readonly Sort<DBMListByBusinessUnit> ZoneByBUSort =
        new("zone", item => item.ZoneName );
    public static readonly Sort<DBMListByBusinessUnit> CompliantByBUSort =
        new("compliant", item => item.Compliant ?? 0);
    public static readonly Sort<DBMListByBusinessUnit> NotCompliantByBUSort =
        new("notcompliant", item => item.NotCompliant ?? 0);
    public static readonly Sort<DBMListByBusinessUnit> OverrideByBUSort =
        new("override", item => item.Override ?? 0);
    public static readonly Sort<DBMListByBusinessUnit> NoRecordByBUSort =
        new("norecord",item => item.NoRecord ?? 0);
    #endregion

    #endregion
}
