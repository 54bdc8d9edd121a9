/*
 * Defines the two questionnaire types, Compliance and Special Project, as a SmartEnum;
 * QuestionCategories tests for Compliance to choose which categories apply.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public sealed class QuestionnaireTypes : SmartEnum<QuestionnaireTypes>
{
    public static readonly QuestionnaireTypes Compliance = new (nameof(Compliance), 1);
    public static readonly QuestionnaireTypes SpecialProject = new (name: "Special Project", 2);

    private QuestionnaireTypes(string name, int value) : base(name, value)
    {
    }
}
