/*
 * Defines the business units as a SmartEnum, each pairing a display name and integer value with an
 * IsEnabled flag; Power Equipment is the one member created disabled.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public sealed class BusinessUnits : SmartEnum<BusinessUnits>
{
    public static readonly BusinessUnits Powersports = new (nameof(Powersports), 1, isEnabled: true);
    public static readonly BusinessUnits Marine = new (nameof(Marine), 2, isEnabled: true);
    public static readonly BusinessUnits PowerEquipment = new (name: "Power Equipment", 3, isEnabled: false);

    public bool IsEnabled { get; }

    public BusinessUnits(string name, int value, bool isEnabled = true) : base(name, value)
    {
        IsEnabled = isEnabled;
    }
}
