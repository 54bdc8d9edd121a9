/*
 * Outcome of an add: the questionnaire id if there is one, an added flag and a conflict flag.
 */
namespace Lorneren.DealerEval.Application.Features.Questionnaires.Models;

public class AddQuestionnaireResponse
{
    public Guid? QuestionnaireId { get; set; }
    public bool IsAdded { get; set; }
    public bool IsConflict { get; set; }
}
