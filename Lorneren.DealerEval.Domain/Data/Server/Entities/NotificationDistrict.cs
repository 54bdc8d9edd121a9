/*
 * Link row joining one notification to one district, with its own int id alongside the two foreign
 * key values.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class NotificationDistrict
{
    public int NotificationDistrictId { get; set; }

    public int NotificationId { get; set; }

    public int DistrictId { get; set; }

    public virtual District District { get; set; } = null!;

    public virtual Notification Notification { get; set; } = null!;
}
