/*
 * Carries one dealer's display data: identity, sales and DBM zone and district names, contact
 * details, photo URLs, compliance status ids with display text, and the latest DBM and DSM
 * evaluation ids, statuses and dates. Two instances are equal when their DealerId matches, so hash
 * sets and Distinct treat them as the same dealer. The class also exposes named Sort definitions,
 * keyed by strings such as "dealer" or "dbmEvalDate", whose selectors read DealerList rows rather
 * than this model.
 */
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Features.Dealers.Models;

public class DealerViewModel : ISortOn<DealerList>
{
    public int DealerId { get; set; }
    /// <summary>
    /// null! satisfies the non-nullable type, but a fresh instance still holds null here until the
    /// property is set.
    /// </summary>
    public string SalesZoneName { get; set; } = null!;
    public string SalesDistrictName { get; set; } = null!;
    public string DbmZoneName { get; set; } = null!;
    public string DbmDistrictName { get; set; } = null!;
    public IEnumerable<BusinessUnits> BusinessUnits { get; set; } = [];
    public string DealerNumber { get; set; } = null!;
    public string DealerName { get; set; } = null!;
    public int? Level { get; set; }

    public string PrincipalName { get; set; } = null!;
    public string? EmailAddress { get; set; }
    public string PhoneNumber { get; set; } = null!;
    public string Address { get; set; } = null!;
    public string City { get; set; } = null!;
    public string State { get; set; } = null!;
    public string Zip { get; set; } = null!;
    public string? PhotoLargeUrl { get; set; }
    public string? PhotoSmallUrl { get; set; }
    public int? DbmDaysToCure { get; set; }
    public int? DsmDaysToCure { get; set; }
    public int DealerComplianceStatusId { get; set; }
    public string? DealerStatusDisplay { get; set; }
    public int DbmComplianceStatusId { get; set; }
    public int DsmComplianceStatusId { get; set; }
    public string? DbmStatusDisplay { get; set; }
    public string? DsmStatusDisplay { get; set; }
    public Guid? LatestDbmEvaluationId { get; set; }
    public int? LatestDbmEvaluationStatusId { get; set; }
    public DateTime? LatestDbmEvaluationStatusDateUtc { get; set; }
    public DateTime? LatestDbmCompletedDateUtc { get; set; }
    public DateTime? LatestCompliantDbmEvaluationDateUtc { get; set; }
    public DateTime? LatestNotCompliantDbmEvaluationDateUtc { get; set; }

    public Guid? LatestDsmEvaluationId { get; set; }
    public int? LatestDsmEvaluationStatusId { get; set; }
    public DateTime? LatestDsmEvaluationStatusDateUtc { get; set; }
    public DateTime? LatestDsmCompletedDateUtc { get; set; }
    public DateTime? LatestCompliantDsmEvaluationDateUtc { get; set; }
    public DateTime? LatestNotCompliantDsmEvaluationDateUtc { get; set; }

    public override bool Equals(object? obj)
    {
        // Identity rests on DealerId alone, so two models with different names or statuses still
        // compare equal if their ids match.
        return obj is DealerViewModel dealer && dealer.DealerId == DealerId;
    }

    public override int GetHashCode()
    {
        // Hashes the same key that Equals compares, so equal models fall in the same bucket.
        // Changing one without the other would break dictionaries and sets.
        return DealerId.GetHashCode();
    }

    public static readonly Sort<DealerList> DealerSort = new("dealer", item => item.DealerName);
    /// <summary>
    /// A null level sorts as 0, so dealers without a level fall in with level-0 dealers.
    /// </summary>
    public static readonly Sort<DealerList> LevelSort = new("level", item => item.Level ?? 0);
    public static readonly Sort<DealerList> SalesZoneSort = new("saleszone", item => item.SalesZoneName);
    /// <summary>
    /// Joining zone then district orders districts within their zone. For example, zone "A" with
    /// district "2" gives "A2", which sorts ahead of "B1".
    /// </summary>
    public static readonly Sort<DealerList> SalesDistrictSort = new("salesdistrict", item => item.SalesZoneName + item.SalesDistrictName);
    public static readonly Sort<DealerList> DbmDistrictSort = new("dbmdistrict", item => item.DbmZoneName + item.DbmDistrictName);
    public static readonly Sort<DealerList> StateSort = new("state", item => item.State);
    public static readonly Sort<DealerList> DsmComplianceStatusSort = new("dsmComplianceStatus", item => item.DsmComplianceStatusId);
    /// <summary>
    /// These status and date keys are nullable, so a dealer with no latest DSM evaluation sorts on
    /// a null key.
    /// </summary>
    public static readonly Sort<DealerList> DsmEvalStatusSort = new("dsmEvalStatus", item => item.LatestDsmEvaluationStatusId);
    public static readonly Sort<DealerList> DsmEvalDateSort = new("dsmEvalDate", item => item.LatestDsmCompletedDateUtc);
    public static readonly Sort<DealerList> DbmComplianceStatusSort = new("dbmComplianceStatus", item => item.DbmComplianceStatusId);
    public static readonly Sort<DealerList> DbmEvalStatusSort = new("dbmEvalStatus", item => item.LatestDbmEvaluationStatusId);
    public static readonly Sort<DealerList> DbmEvalDateSort = new("dbmEvalDate", item => item.LatestDbmCompletedDateUtc);
}
