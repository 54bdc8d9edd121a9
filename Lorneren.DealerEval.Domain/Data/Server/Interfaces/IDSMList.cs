/*
 * Shape of one DSM list row: identity, optional effective role, optional zone and district with
 * names, active and verified flags and last login. Its dealer counts by compliance outcome are
 * non-null, so they default to 0 rather than null.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Interfaces;

public interface IDSMList
{
    int UserAccountId { get; set; }
    string FirstName { get; set; }
    string LastName { get; set; }
    string EmailAddress { get; set; }
    int? EffectiveRoleId { get; set; }
    int? ZoneId { get; set; }
    string? ZoneName { get; set; }
    int? DistrictId { get; set; }
    string? DistrictName { get; set; }
    bool IsActive { get; set; }
    string? Auth0Id { get; set; }
    bool IsVerified { get; set; }
    DateTime? LastLogin { get; set; }
    int TotalDealers { get; set; }
    int Compliant { get; set; }
    int NotCompliant { get; set; }
    int NoRecord { get; set; }
    int Override { get; set; }
}
