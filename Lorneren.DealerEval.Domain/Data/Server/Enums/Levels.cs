/*
 * Defines levels 0 through 5 as a SmartEnum whose names are the digit strings of their values, so
 * FromName("3") and FromValue(3) resolve to the same member.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public class Levels : SmartEnum<Levels>
{
    public static readonly Levels Zero = new (name: "0", value: 0);
    public static readonly Levels One = new (name: "1", value: 1);
    public static readonly Levels Two = new (name: "2", value: 2);
    public static readonly Levels Three = new (name: "3", value: 3);
    public static readonly Levels Four = new (name: "4", value: 4);
    public static readonly Levels Five = new (name: "5", value: 5);
    
    public Levels(string name, int value) : base(name, value)
    {
    }
}
