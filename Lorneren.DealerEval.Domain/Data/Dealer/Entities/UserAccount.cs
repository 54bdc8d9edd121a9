/*
 * Holds a user's profile: Auth0 id, name, email, optional single zone, district and level, an
 * active flag and effective role. Business unit, zone, district and dealer ids and claims are
 * stored as text, with last login and sync times.
 */
#nullable disable
namespace Lorneren.DealerEval.Domain.Data.Dealer.Entities;

public class UserAccount
{
    public int UserAccountId { get; set; }
    public string Auth0Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string EmailAddress { get; set; }
    public int? ZoneId { get; set; }
    public int? DistrictId { get; set; }
    public int? Level { get; set; }
    public bool IsActive { get; set; }
    public int EffectiveRoleId { get; set; }
    public string BusinessUnitIds { get; set; }
    public string ZoneIds { get; set; }
    public string DistrictIds { get; set; }
    public string DealerIds { get; set; }
    public string Claims { get; set; }
    public DateTime LastLoginDateUtc { get; set; }
    /// <summary>
    /// Null until a sync is recorded, whereas LastLoginDateUtc is non-nullable.
    /// </summary>
    public DateTime? LastSyncDateUtc { get; set; }
}
