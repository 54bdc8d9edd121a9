/*
 * Defines the two evaluation types, DBM and DSM, as a SmartEnum; the private constructor stops
 * other members being created.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public sealed class EvaluationTypes : SmartEnum<EvaluationTypes>
{
    public static readonly EvaluationTypes DBM = new (nameof(DBM), 1);
    public static readonly EvaluationTypes DSM = new (nameof(DSM), 2);

    private EvaluationTypes(string name, int value) : base(name, value)
    {
    }
}
