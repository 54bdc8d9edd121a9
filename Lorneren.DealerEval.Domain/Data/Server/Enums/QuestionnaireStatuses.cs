/*
 * Defines questionnaire statuses Active, Inactive and Draft as a SmartEnum with values 1 to 3; the
 * class is not sealed and its constructor is public.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public class QuestionnaireStatuses : SmartEnum<QuestionnaireStatuses>
{
    public static readonly QuestionnaireStatuses Active = new (nameof(Active), 1);
    public static readonly QuestionnaireStatuses Inactive = new (nameof(Inactive), 2);
    public static readonly QuestionnaireStatuses Draft = new (nameof(Draft), 3);

    public QuestionnaireStatuses(string name, int value) : base(name, value)
    {
    }
}
