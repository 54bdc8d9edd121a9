/*
 * Defines the two login types, Corporate App and Dealer App, as a SmartEnum with values 1 and 2;
 * the private constructor keeps the set fixed.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public sealed class UserAccountLoginTypes : SmartEnum<UserAccountLoginTypes>
{
    public static readonly UserAccountLoginTypes CorporateApp = new (name: "Corporate App", 1);
    public static readonly UserAccountLoginTypes DealerApp = new (name: "Dealer App", 2);

    private UserAccountLoginTypes(string name, int value) : base(name, value)
    {
    }
}
