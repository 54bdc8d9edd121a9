/*
 * User record with a name, an email, an optional zone and district, active and verified flags and
 * an optional Auth0 id. It also has inverse collections for the evaluations, answers,
 * questionnaires, questions, status entries and notifications the user created, updated, deleted,
 * completed or uploaded. Business units and roles are attached through UserAccountBusinessUnit and
 * UserAccountRole link rows, so a user can hold several of each.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class UserAccount
{
    public int UserAccountId { get; set; }

    public string FirstName { get; set; } = null!;

    public string LastName { get; set; } = null!;

    public string EmailAddress { get; set; } = null!;

    /// <summary>
    /// ZoneId and DistrictId are separate nullable ids; nothing in this class checks that the
    /// district lies in the zone.
    /// </summary>
    public int? ZoneId { get; set; }

    public int? DistrictId { get; set; }

    /// <summary>
    /// The two flags are independent, so all four combinations can be stored.
    /// </summary>
    public bool IsActive { get; set; }

    /// <summary>
    /// Nullable, so an account can exist before it is tied to an Auth0 identity.
    /// </summary>
    public string? Auth0Id { get; set; } = null!;

    public bool IsVerified { get; set; }

    /// <summary>
    /// Each collection starts as an empty HashSet; one user can appear in several of them for the
    /// same evaluation, for example as both creator and uploader.
    /// </summary>
    public virtual ICollection<Evaluation> CompletedByEvaluations { get; set; } = new HashSet<Evaluation>();

    public virtual ICollection<EvaluationAnswer> CreatedByEvaluationAnswers { get; set; } = new HashSet<EvaluationAnswer>();

    public virtual ICollection<Evaluation> CreatedByEvaluations { get; set; } = new HashSet<Evaluation>();

    public virtual ICollection<EvaluationStatusHistory> CreatedByEvaluationStatusHistories { get; set; } = new HashSet<EvaluationStatusHistory>();

    public virtual ICollection<Notification> CreatedByNotifications { get; set; } = new HashSet<Notification>();

    public virtual ICollection<QuestionnaireQuestion> CreatedByQuestionnaireQuestions { get; set; } = new HashSet<QuestionnaireQuestion>();

    public virtual ICollection<Questionnaire> CreatedByQuestionnaires { get; set; } = new HashSet<Questionnaire>();

    public virtual ICollection<Evaluation> DeletedByEvaluations { get; set; } = new HashSet<Evaluation>();

    public virtual ICollection<QuestionnaireQuestion> DeletedByQuestionnaireQuestions { get; set; } = new HashSet<QuestionnaireQuestion>();

    public virtual ICollection<Questionnaire> DeletedByQuestionnaires { get; set; } = new HashSet<Questionnaire>();

    public virtual District District { get; set; }

    /// <summary>
    /// Despite its name, this collection holds UserAccountLogin rows.
    /// </summary>
    public virtual ICollection<UserAccountLogin> LoginHistories { get; set; } = new HashSet<UserAccountLogin>();

    public virtual ICollection<EvaluationAnswer> UpdatedByEvaluationAnswers { get; set; } = new HashSet<EvaluationAnswer>();

    public virtual ICollection<QuestionnaireQuestion> UpdatedByQuestionnaireQuestions { get; set; } = new HashSet<QuestionnaireQuestion>();

    public virtual ICollection<Questionnaire> UpdatedByQuestionnaires { get; set; } = new HashSet<Questionnaire>();

    public virtual ICollection<Evaluation> UploadedByEvaluations { get; set; } = new HashSet<Evaluation>();

    public virtual ICollection<UserAccountBusinessUnit> UserAccountBusinessUnits { get; set; } = new HashSet<UserAccountBusinessUnit>();

    public virtual ICollection<UserAccountRole> UserAccountRoles { get; set; } = new HashSet<UserAccountRole>();

    public virtual Zone Zone { get; set; }
}
