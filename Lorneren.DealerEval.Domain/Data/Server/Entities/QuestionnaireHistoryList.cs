/*
 * Read row for a questionnaire's change history, giving each update's time, the user's id and the
 * display name.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class QuestionnaireHistoryList
{
    public Guid QuestionnaireId { get; set; }

    public string QuestionnaireName { get; set; } = null!;

    public DateTime? UpdatedDateUtc { get; set; }

    public int UpdatedByUserAccountId { get; set; }

    public string UpdatedByName { get; set; }
}
