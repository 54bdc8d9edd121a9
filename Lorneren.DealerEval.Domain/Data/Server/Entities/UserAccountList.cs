/*
 * Flat read row for listing users, with the zone and district names joined in and the user's
 * business units and roles flattened into strings.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class UserAccountList
{
    public int UserAccountId { get; set; }

    public string? Auth0Id { get; set; }

    public string FirstName { get; set; } = null!;

    public string LastName { get; set; } = null!;

    public string EmailAddress { get; set; } = null!;

    public int? ZoneId { get; set; }

    /// <summary>
    /// Zone and district names are non-nullable strings without initializers, while their ids are
    /// nullable.
    /// </summary>
    public string ZoneName { get; set; }

    public int? DistrictId { get; set; }

    public string DistrictName { get; set; }

    public bool IsActive { get; set; }

    public bool IsVerified { get; set; }

    /// <summary>
    /// Ids and names are single strings rather than collections, so callers must split them; this
    /// class does not define the separator.
    /// </summary>
    public string BusinessUnitIds { get; set; }

    public string BusinessUnits { get; set; }

    public string RoleIds { get; set; }

    public string Roles { get; set; }
}
