/*
 * Holds one row of a stored-procedure result that lists dealers for sync, flattened into a single
 * record. Each row carries the dealer's identity, its sales and Dbm district and zone, and its
 * contact details. It also carries the latest Dbm and Dsm evaluation dates and statuses,
 * compliance values, display text and an inline small photo. Nullable members map columns that the
 * procedure can return as NULL.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;

public class DealerListForSyncItem
{
    /// <summary>
    /// Copied into the client Dealer, whose key the store never generates, so this value becomes
    /// that key unchanged.
    /// </summary>
    public int DealerId { get; set; }

    public int SalesDistrictId { get; set; }

    public string SalesDistrictName { get; set; } = null!;

    public int SalesZoneId { get; set; }

    public string SalesZoneName { get; set; } = null!;

    /// <summary>
    /// Dbm district and zone run alongside the sales district and zone above, each as an id with
    /// its name.
    /// </summary>
    public int DbmDistrictId { get; set; }

    public string DbmDistrictName { get; set; } = null!;

    public int DbmZoneId { get; set; }

    public string DbmZoneName { get; set; } = null!;

    public string DealerNumber { get; set; } = null!;

    public string DealerName { get; set; } = null!;

    public int? Level { get; set; }

    public string? Address { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? PostalCode { get; set; }

    public string? Url { get; set; }

    public string? PhotoLargeUrl { get; set; }

    public string? PhotoSmallUrl { get; set; }

    public string? PrincipalName { get; set; }

    public string? EmailAddress { get; set; }

    public string? PhoneNumber { get; set; }

    /// <summary>
    /// Latest Dbm evaluation figures. All are nullable, so a row can arrive with no Dbm evaluation
    /// data.
    /// </summary>
    public Guid? LatestDbmEvaluationId { get; set; }

    public DateTime? LatestDbmEvaluationStatusDateUtc { get; set; }

    public DateTime? LatestDbmCompletedDateUtc { get; set; }

    public int? LatestDbmEvaluationStatusId { get; set; }

    public DateTime? LatestNotCompliantDbmEvaluationDateUtc { get; set; }

    public DateTime? LatestCompliantDbmEvaluationDateUtc { get; set; }

    /// <summary>
    /// Dsm fields mirror the Dbm block above one for one.
    /// </summary>
    public Guid? LatestDsmEvaluationId { get; set; }

    public DateTime? LatestDsmEvaluationStatusDateUtc { get; set; }

    public DateTime? LatestDsmCompletedDateUtc { get; set; }

    public int? LatestDsmEvaluationStatusId { get; set; }

    public DateTime? LatestNotCompliantDsmEvaluationDateUtc { get; set; }

    public DateTime? LatestCompliantDsmEvaluationDateUtc { get; set; }

    public int? DealerComplianceStatusId { get; set; }

    public int? DbmComplianceStatusId { get; set; }

    public int? DsmComplianceStatusId { get; set; }

    public bool? IsDbmCompliant { get; set; }

    public bool? IsDsmCompliant { get; set; }

    public int? DbmDaysToCure { get; set; }

    public int? DsmDaysToCure { get; set; }

    /// <summary>
    /// Business units come as one non-null string, not a collection, so readers must split it
    /// themselves.
    /// </summary>
    public string BusinessUnitIds { get; set; } = null!;

    public bool? IsDbmMostRecentEvaluation { get; set; }

    public string? DbmStatusDisplay { get; set; }

    public string? DsmStatusDisplay { get; set; }

    public string? DealerStatusDisplay { get; set; }

    /// <summary>
    /// The small photo arrives as text together with its content type, file name and size, besides
    /// the photo URLs above.
    /// </summary>
    public string? PhotoSmallContent { get; set; }

    public string? PhotoSmallContentType { get; set; }

    public string? PhotoSmallFileName { get; set; }

    public long? PhotoSmallSize { get; set; }
}
