/*
 * Carries one user's values from ToUpsertModel into the repository upsert. ZoneName and
 * DistrictName stay null unless the role mapping sets them.
 */
namespace Lorneren.DealerEval.Application.Features.UserAccounts.Models;

public class UpsertUserAccountModel
{
    public string Auth0Id { get; set; } = null!;
    public string FirstName { get; set; } = null!;
    public string LastName { get; set; } = null!;
    public string EmailAddress { get; set; } = null!;
    public string? ZoneName { get; set; }
    public string? DistrictName { get; set; }
    public int RoleId { get; set; }
    public string? BusinessUnits { get; set; }
}
