/*
 * Lookup of fulfillment type names keyed by int; both questions and answers point at a fulfillment
 * type, so there are two inverse collections.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class FulfillmentType
{
    public int FulfillmentTypeId { get; set; }

    public string FulfillmentTypeName { get; set; } = null!;

    public virtual ICollection<EvaluationAnswer> EvaluationAnswers { get; set; } = new HashSet<EvaluationAnswer>();

    public virtual ICollection<QuestionnaireQuestion> QuestionnaireQuestions { get; set; } = new HashSet<QuestionnaireQuestion>();
}
