/*
 * Link row joining one notification to one role, with its own int id alongside both foreign keys.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class NotificationRole
{
    public int NotificationRoleId { get; set; }

    public int NotificationId { get; set; }

    public int RoleId { get; set; }

    public virtual Notification Notification { get; set; } = null!;

    public virtual Role Role { get; set; } = null!;
}
