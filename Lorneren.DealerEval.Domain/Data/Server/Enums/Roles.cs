/*
 * Defines user roles as a SmartEnum with an AllowFilter flag that is false only for the corporate
 * role (value 1), and offers the roles that can be filtered on as a list.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public sealed class Roles : SmartEnum<Roles>
{
    public static readonly Roles LornerenCorporate = new (name: "Lorneren Corporate", 1, allowFilter: false);
    public static readonly Roles DBM = new (nameof(DBM), 2);
    public static readonly Roles NationalDSM = new (name: "National DSM", 3);
    public static readonly Roles ZoneDSM = new (name: "Zone DSM", 4);
    public static readonly Roles DistrictDSM = new (name: "District DSM", 5);

    public bool AllowFilter { get; }
    
    public Roles(string name, int value, bool allowFilter = true) : base(name, value)
    {
        AllowFilter = allowFilter;
    }

    /// <summary>
    /// Drops roles whose AllowFilter is false and sorts the rest by value, giving DBM, National
    /// DSM, Zone DSM and District DSM (values 2 to 5).
    /// </summary>
    public static IReadOnlyList<Roles> ListForFiltering() => List
        .Where(x => x.AllowFilter)
        .OrderBy(x => x.Value)
        .ToList();
}
