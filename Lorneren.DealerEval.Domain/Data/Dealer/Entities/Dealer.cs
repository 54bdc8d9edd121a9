/*
 * Describes one dealer as a flat record: identity and address, sales and DBM district and zone
 * placement, contact and photo data, and two parallel compliance tracks, DBM and DSM. Each track
 * has latest evaluation dates, days to cure, a status id, a flag and display text. Business units
 * appear twice, as a text field and as a list of DealerBusinessUnit links. Nullable checking is
 * off for the file, so plain string properties raise no null warnings.
 */
#nullable disable
namespace Lorneren.DealerEval.Domain.Data.Dealer.Entities;

public class Dealer
{
    public int DealerId { get; set; }
    /// <summary>
    /// Sales placement and DBM placement are kept separately, each as an id plus its name.
    /// </summary>
    public int SalesDistrictId { get; set; }
    public string SalesDistrictName { get; set; }
    public int SalesZoneId { get; set; }
    public string SalesZoneName { get; set; }
    public int DbmDistrictId { get; set; }
    public string DbmDistrictName { get; set; }
    public int DbmZoneId { get; set; }
    public string DbmZoneName { get; set; }
    public string DealerNumber { get; set; }
    public string DealerName { get; set; }
    public int? Level { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string PostalCode { get; set; }
    public string Url { get; set; }
    public string PhotoLargeUrl { get; set; }
    public string PhotoSmallUrl { get; set; }
    public string PrincipalName { get; set; }
    public string EmailAddress { get; set; }
    public string PhoneNumber { get; set; }
    public string BusinessUnitIds { get; set; }
    /// <summary>
    /// The DBM and DSM fields mirror each other one for one; each nullable date is null until such
    /// an event is recorded.
    /// </summary>
    public DateTime? LatestNotCompliantDbmEvaluationDateUtc { get; set; }
    public DateTime? LatestCompliantDbmEvaluationDateUtc { get; set; }
    public DateTime? LatestDbmEvaluationStatusDateUtc { get; set; }
    public DateTime? LatestDbmCompletedDateUtc { get; set; }
    public DateTime? LatestNotCompliantDsmEvaluationDateUtc { get; set; }
    public DateTime? LatestCompliantDsmEvaluationDateUtc { get; set; }
    public DateTime? LatestDsmEvaluationStatusDateUtc { get; set; }
    public DateTime? LatestDsmCompletedDateUtc { get; set; }
    public int? DbmDaysToCure { get; set; }
    public int? DsmDaysToCure { get; set; }
    public int? DealerComplianceStatusId { get; set; }
    public string DealerStatusDisplay { get; set; }
    public int? DbmComplianceStatusId { get; set; }
    public int? DsmComplianceStatusId { get; set; }  
    /// <summary>
    /// Compliance is held both as nullable status ids and as these non-null flags, and nothing in
    /// this class keeps them in step.
    /// </summary>
    public bool IsDbmCompliant { get; set; }
    public bool IsDsmCompliant { get; set; }
    public string DbmStatusDisplay { get; set; }
    public string DsmStatusDisplay { get; set; }
    /// <summary>
    /// Each link row points back to its dealer through DealerId and Dealer.
    /// </summary>
    public IList<DealerBusinessUnit> DealerBusinessUnits { get; set; }
    public DateTime? UploadedDateUtc { get; set; }
    public DateTime? UpdatedDateUtc { get; set; }
    /// <summary>
    /// The large and small photos each carry an optional id, content as a string, content type,
    /// file name and nullable size, beside the Url photo fields.
    /// </summary>
    public Guid? PhotoLargeId { get; set; }
    public string? PhotoLargeContent { get; set; }
    public string? PhotoLargeContentType { get; set; }
    public string? PhotoLargeFileName { get; set; }
    public long? PhotoLargeSize { get; set; }
    public Guid? PhotoSmallId { get; set; }
    public string? PhotoSmallContent { get; set; }
    public string PhotoSmallContentType { get; set; }
    public string? PhotoSmallFileName { get; set; }
    public long? PhotoSmallSize { get; set; }
}
