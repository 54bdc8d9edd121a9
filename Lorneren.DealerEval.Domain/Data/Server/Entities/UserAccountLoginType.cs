/*
 * Lookup of login type names keyed by int, holding the set of login records of each type.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class UserAccountLoginType
{
    public int UserAccountLoginTypeId { get; set; }

    public string UserAccountLoginTypeName { get; set; } = null!;

    public virtual ICollection<UserAccountLogin> UserAccountLogins { get; set; } = new HashSet<UserAccountLogin>();
}
