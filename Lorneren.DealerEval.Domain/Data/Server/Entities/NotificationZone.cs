/*
 * Link row joining one notification to one zone, with its own int id alongside both foreign keys.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class NotificationZone
{
    public int NotificationZoneId { get; set; }

    public int NotificationId { get; set; }

    public int ZoneId { get; set; }

    public virtual Notification Notification { get; set; } = null!;

    public virtual Zone Zone { get; set; } = null!;
}
