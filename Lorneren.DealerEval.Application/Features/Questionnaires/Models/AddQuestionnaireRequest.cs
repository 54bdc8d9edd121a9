/*
 * Input for adding a questionnaire: its name and its type, level, business unit, role and status
 * ids, plus a Force flag.
 */
namespace Lorneren.DealerEval.Application.Features.Questionnaires.Models;

public class AddQuestionnaireRequest
{
    public string QuestionnaireName { get; set; }
    public int QuestionnaireTypeId { get; set; }
    public int Level { get; set; }
    public int BusinessUnitId { get; set; }
    public int RoleId { get; set; }
    public int QuestionnaireStatusId { get; set; }
    public bool Force { get; set; }
}
