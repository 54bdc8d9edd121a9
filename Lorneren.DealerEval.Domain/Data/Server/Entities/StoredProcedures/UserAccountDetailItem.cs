/*
 * Holds one user account as returned by a detail stored procedure, with profile fields, an
 * effective role and access lists.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;

public class UserAccountDetailItem
{
    public int UserAccountId { get; set; }

    public string Auth0Id { get; set; } = null!;

    public string FirstName { get; set; } = null!;

    public string LastName { get; set; } = null!;

    public string EmailAddress { get; set; } = null!;

    public int? ZoneId { get; set; }

    public int? DistrictId { get; set; }

    public int? Level { get; set; }

    public bool IsActive { get; set; }

    public int? EffectiveRoleId { get; set; }

    /// <summary>
    /// These four access lists each arrive as one non-null string instead of a collection, so
    /// readers must split them.
    /// </summary>
    public string BusinessUnitIds { get; set; } = null!;

    public string ZoneIds { get; set; } = null!;

    public string DistrictIds { get; set; } = null!;

    public string DealerIds { get; set; } = null!;
}
