/*
 * Lookup of question status names keyed by int, holding the set of questionnaire questions in each
 * status.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class QuestionStatus
{
    public int QuestionStatusId { get; set; }

    public string QuestionStatusName { get; set; } = null!;

    public virtual ICollection<QuestionnaireQuestion> QuestionnaireQuestions { get; set; } = new HashSet<QuestionnaireQuestion>();
}
