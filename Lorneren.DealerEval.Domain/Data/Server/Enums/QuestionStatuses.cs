/*
 * Defines three question statuses (Active, Inactive, On Hold) as a SmartEnum with values 1 to 3;
 * its private constructor keeps the set fixed.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public sealed class QuestionStatuses : SmartEnum<QuestionStatuses>
{
    public static readonly QuestionStatuses Active = new (nameof(Active), 1);
    public static readonly QuestionStatuses Inactive = new (nameof(Inactive), 2);
    public static readonly QuestionStatuses OnHold = new (name: "On Hold", 3);

    private QuestionStatuses(string name, int value) : base(name, value)
    {
    }
}
