/*
 * Contract for a stored evaluation that can be soft deleted. It has keys, type and questionnaire
 * values, and ids and dates for the creator, completer, uploader and deleter. Navigations lead to
 * the related user accounts, dealer, answers, evaluation type, questionnaire, business unit and
 * role.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Domain.Data.Server.Interfaces;

public interface IEvaluation : ISoftDeletable
{
    System.Guid EvaluationId { get; set; }
    System.Guid QuestionnaireId { get; set; }
    int EvaluationTypeId { get; set; }
    DateTime CreatedDateUtc { get; set; }
    int CreatedByUserAccountId { get; set; }
    /// <summary>
    /// Completion date and user are non-nullable here, unlike the nullable CompletedDateUtc on the
    /// Dealer-side Evaluation.
    /// </summary>
    DateTime CompletedDateUtc { get; set; }
    int CompletedByUserAccountId { get; set; }
    /// <summary>
    /// These repeat the ISoftDeletable members; one pair of properties in an implementing class
    /// satisfies both interfaces.
    /// </summary>
    DateTime? DeletedDateUtc { get; set; }
    int? DeletedByUserAccountId { get; set; }
    int DealerId { get; set; }
    int QuestionnaireLevel { get; set; }
    int QuestionnaireBusinessUnitId { get; set; }
    int QuestionnaireRoleId { get; set; }
    string QuestionnaireName { get; set; }
    int? UploadedByUserAccountId { get; set; }
    DateTime? UploadedDateUtc { get; set; }
    UserAccount CreatedByUserAccount { get; set; }
    /// <summary>
    /// Entities here resolves through the enclosing namespace to the Server.Entities namespace, so
    /// this is that Dealer type.
    /// </summary>
    Entities.Dealer Dealer { get; set; }
    UserAccount DeletedByUserAccount { get; set; }
    ICollection<EvaluationAnswer> EvaluationAnswers { get; set; }
    EvaluationType EvaluationType { get; set; }
    Questionnaire Questionnaire { get; set; }
    BusinessUnit QuestionnaireBusinessUnit { get; set; }
    Role QuestionnaireRole { get; set; }
    UserAccount UploadedByUserAccount { get; set; }
}
