/*
 * Keyless EF Core result that gives a user's effective role id and role flags, stored as ints. EF
 * Core never tracks keyless types for changes.
 */
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

[Keyless]
public class EffectiveRole
{
    public int UserAccountId { get; set; }

    public int? EffectiveRoleId { get; set; }

    public int IsCorporate { get; set; }

    public int IsDBM { get; set; }

    public int IsNationalDSM { get; set; }

    public int IsZoneDSM { get; set; }

    public int IsDistrictDSM { get; set; }
}
