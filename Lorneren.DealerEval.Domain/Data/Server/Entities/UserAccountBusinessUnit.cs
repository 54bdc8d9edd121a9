/*
 * Link row joining one user account to one business unit, with its own int id besides both foreign
 * keys.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class UserAccountBusinessUnit
{
    public int UserAccountBusinessUnitId { get; set; }

    public int UserAccountId { get; set; }

    public int BusinessUnitId { get; set; }

    public virtual BusinessUnit BusinessUnit { get; set; } = null!;

    public virtual UserAccount UserAccount { get; set; } = null!;
}
