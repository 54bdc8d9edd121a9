/*
 * Read row for a question's change history, giving each update's time, the user's id and the
 * display name.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class QuestionnaireQuestionHistoryList
{
    public Guid QuestionnaireId { get; set; }

    public Guid QuestionnaireQuestionId { get; set; }

    public DateTime? UpdatedDateUtc { get; set; }

    public int UpdatedByUserAccountId { get; set; }

    public string UpdatedByName { get; set; }
}
