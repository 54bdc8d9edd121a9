/*
 * Zone lookup keyed by int, with sets of its districts, the notifications targeting it through
 * link rows, and the users assigned to it.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class Zone
{
    public int ZoneId { get; set; }

    public string ZoneName { get; set; } = null!;

    public virtual ICollection<District> Districts { get; set; } = new HashSet<District>();

    public virtual ICollection<NotificationZone> NotificationZones { get; set; } = new HashSet<NotificationZone>();

    public virtual ICollection<UserAccount> UserAccounts { get; set; } = new HashSet<UserAccount>();
}
