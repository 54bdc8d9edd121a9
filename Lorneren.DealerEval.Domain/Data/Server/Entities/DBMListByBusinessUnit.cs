/*
 * The same read model as DBMList, narrowed to one business unit, so one user can appear in several
 * rows. It implements IDBMList like its sibling.
 */
using System;
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class DBMListByBusinessUnit : IDBMList
{
    public int UserAccountId {get; set;}
    public string FirstName { get; set; } = null!;

    public string LastName { get; set; } = null!;

    public string EmailAddress { get; set; } = null!;

    public int ZoneId { get; set; }

    public string ZoneName { get; set; } = null!;

    public bool IsActive {get; set;}

    public string Auth0Id { get; set; } = null!;

    public bool IsVerified { get; set; }

    public DateTime? LastLogin { get; set; }

    /// <summary>
    /// A single unit id takes the place of DBMList's BusinessUnitIds string, so the same
    /// UserAccountId can recur with a different value here.
    /// </summary>
    public int BusinessUnitId { get; set; }

    public int? TotalDealers { get; set; }

    public int? Compliant { get; set; }

    public int? NotCompliant { get; set; }

    public int? NoRecord { get; set; }

    public int? Override { get; set; }
}
