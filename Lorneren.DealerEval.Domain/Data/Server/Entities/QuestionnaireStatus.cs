/*
 * Lookup of questionnaire status names keyed by int, holding the set of questionnaires in each
 * status.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class QuestionnaireStatus
{
    public int QuestionnaireStatusId { get; set; }

    public string QuestionnaireStatusName { get; set; } = null!;

    public virtual ICollection<Questionnaire> Questionnaires { get; set; } = new HashSet<Questionnaire>();
}
