/*
 * Link row joining one user account to one role, with its own int id besides both foreign keys.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class UserAccountRole
{
    public int UserAccountRoleId { get; set; }

    public int UserAccountId { get; set; }

    public int RoleId { get; set; }

    public virtual Role Role { get; set; } = null!;

    public virtual UserAccount UserAccount { get; set; } = null!;
}
