/*
 * Defines question categories as a string-valued SmartEnum in which each member's value equals its
 * name, and maps a questionnaire type to the categories it allows.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public sealed class QuestionCategories : SmartEnum<QuestionCategories, string>
{
    private QuestionCategories(string name) : base(name, name)
    {
    }
    
    public static readonly QuestionCategories Exterior = new (nameof(Exterior));
    public static readonly QuestionCategories Interior = new (nameof(Interior));
    public static readonly QuestionCategories SpecialProject = new (name: "Special Project");

    /// <summary>
    /// Compliance yields Exterior and Interior, and any other type yields only Special Project;
    /// each call returns a new list.
    /// </summary>
    public static IList<QuestionCategories> ListForQuestionnaireType(QuestionnaireTypes type)
    {
        if (type == QuestionnaireTypes.Compliance)
        {
            return new List<QuestionCategories> { Exterior, Interior };
        }
        return new List<QuestionCategories> { SpecialProject };
    }
}
