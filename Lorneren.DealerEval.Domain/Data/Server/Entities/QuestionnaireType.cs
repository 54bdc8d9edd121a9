/*
 * Lookup of questionnaire type names keyed by int, with inverse sets of both the questionnaires
 * and the evaluations of each type.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class QuestionnaireType
{
    public int QuestionnaireTypeId { get; set; }

    public string QuestionnaireTypeName { get; set; } = null!;

    public virtual ICollection<Evaluation> Evaluations { get; set; } = new HashSet<Evaluation>();

    public virtual ICollection<Questionnaire> Questionnaires { get; set; } = new HashSet<Questionnaire>();
}
