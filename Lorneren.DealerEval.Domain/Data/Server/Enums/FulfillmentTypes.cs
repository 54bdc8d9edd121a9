/*
 * Defines four fulfillment types (Annual, Quarterly, Monthly, One Time) as a SmartEnum with values
 * 1 to 4; the private constructor stops new members being created outside the class.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public sealed class FulfillmentTypes : SmartEnum<FulfillmentTypes>
{
    public static readonly FulfillmentTypes Annual = new (nameof(Annual), 1);
    public static readonly FulfillmentTypes Quarterly = new (nameof(Quarterly), 2);
    public static readonly FulfillmentTypes Monthly = new (nameof(Monthly), 3);
    public static readonly FulfillmentTypes OneTime = new (name: "One Time", 4);
    
    private FulfillmentTypes(string name, int value) : base(name, value)
    {
    }
}
