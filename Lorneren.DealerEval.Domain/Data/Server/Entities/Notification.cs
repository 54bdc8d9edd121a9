/*
 * A message with a start and end time, a severity and a creator, scoped to one business unit and
 * optionally narrowed to districts, roles and zones through link rows.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class Notification
{
    public int NotificationId { get; set; }

    public string Message { get; set; } = null!;

    /// <summary>
    /// Start and end are plain UTC DateTime values; nothing here checks that StartDateUtc comes
    /// before EndDateUtc.
    /// </summary>
    public DateTime StartDateUtc { get; set; }

    public DateTime EndDateUtc { get; set; }

    public int NotificationSeverityId { get; set; }

    public int CreatedByUserAccountId { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public int BusinessUnitId { get; set; }

    public virtual BusinessUnit BusinessUnit { get; set; } = null!;

    public virtual UserAccount CreatedByUserAccount { get; set; } = null!;

    /// <summary>
    /// The district, role and zone targets are many-to-many links held in NotificationDistrict,
    /// NotificationRole and NotificationZone rows, each with its own id.
    /// </summary>
    public virtual ICollection<NotificationDistrict> NotificationDistricts { get; set; } = new HashSet<NotificationDistrict>();

    public virtual ICollection<NotificationRole> NotificationRoles { get; set; } = new HashSet<NotificationRole>();

    public virtual NotificationSeverity NotificationSeverity { get; set; } = null!;

    public virtual ICollection<NotificationZone> NotificationZones { get; set; } = new HashSet<NotificationZone>();
}
