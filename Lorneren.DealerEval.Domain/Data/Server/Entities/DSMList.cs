/*
 * Flat read model for one DSM user row: identity, an optional effective role, optional zone and
 * district placement, login state and dealer compliance counts. It implements IDSMList together
 * with DSMListByBusinessUnit.
 */
using System;
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class DSMList : IDSMList
{
    public int UserAccountId { get; set; }

    public string FirstName { get; set; } = null!;

    public string LastName { get; set; } = null!;

    public string EmailAddress { get; set; } = null!;

    /// <summary>
    /// Nullable, like ZoneId and DistrictId, so a user with no role or placement can still be
    /// represented as a row.
    /// </summary>
    public int? EffectiveRoleId { get; set; }

    public int? ZoneId { get; set; }

    public string? ZoneName { get; set; }

    public int? DistrictId { get; set; }

    public string? DistrictName { get; set; }

    public bool IsActive { get; set; }

    public string Auth0Id { get; set; } = null!;

    public bool IsVerified { get; set; }

    public DateTime? LastLogin { get; set; }

    public string? BusinessUnitIds { get; set; }

    /// <summary>
    /// Unlike on the DBM lists, these counts are non-nullable ints, so they default to zero and
    /// can't hold null.
    /// </summary>
    public int TotalDealers { get; set; }

    public int Compliant { get; set; }

    public int NotCompliant { get; set; }

    public int NoRecord { get; set; }

    public int Override { get; set; }
}
