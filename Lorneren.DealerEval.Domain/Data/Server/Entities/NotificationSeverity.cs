/*
 * Lookup of severity names keyed by int, holding the set of notifications that use each severity.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class NotificationSeverity
{
    public int NotificationSeverityId { get; set; }

    public string NotificationSeverityName { get; set; } = null!;

    public virtual ICollection<Notification> Notifications { get; set; } = new HashSet<Notification>();
}
