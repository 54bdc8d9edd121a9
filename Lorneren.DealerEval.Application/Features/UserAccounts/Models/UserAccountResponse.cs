/*
 * Describes a user account as returned to callers, with identity, email and verification state, an
 * optional zone and district with their names, the last login time, and role and business unit
 * names.
 */
using System;
using System.Collections.Generic;

namespace Lorneren.DealerEval.Application.Features.UserAccounts.Models;

public class UserAccountResponse
{
    public int UserAccountId { get; init; }
	public string Auth0Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string EmailAddress { get; set; }
    public bool IsActive { get; init; }
    public bool IsEmailVerified { get; set; }
    public int? ZoneId { get; set; }
    public int? DistrictId { get; set; }
    public string ZoneName { get; set; }
    public string DistrictName { get; set; }

    public DateTime LastLoginDateUtc { get; set; }

    /// <summary>
    /// Both lists start empty rather than null; being init-only, the list objects cannot be swapped
    /// after creation, though items can still be added.
    /// </summary>
    public IList<string> Roles { get; init; } = new List<string>();
    public IList<string> BusinessUnits { get; init; } = new List<string>();
}
