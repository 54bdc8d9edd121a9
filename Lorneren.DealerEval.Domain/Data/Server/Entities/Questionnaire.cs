/*
 * Questionnaire definition holding its name and its type, level, business unit, role and status
 * ids, plus created, updated and deleted audit fields and the questions and evaluations that
 * belong to it. It implements ISoftDeletable, and deletion is recorded in a nullable date and a
 * nullable user id, so a row can exist with no deletion recorded.
 */
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class Questionnaire : ISoftDeletable
{
    public Guid QuestionnaireId { get; set; }

    public string QuestionnaireName { get; set; } = null!;

    public int QuestionnaireTypeId { get; set; }

    /// <summary>
    /// Level is a plain int with no range enforced in this class.
    /// </summary>
    public int Level { get; set; }

    public int BusinessUnitId { get; set; }

    public int RoleId { get; set; }

    public int QuestionnaireStatusId { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public int CreatedByUserAccountId { get; set; }

    /// <summary>
    /// The update date and user are non-nullable, so every row must carry an update stamp, while
    /// the deletion pair below can stay null.
    /// </summary>
    public DateTime UpdatedDateUtc { get; set; }

    public int UpdatedByUserAccountId { get; set; }

    public DateTime? DeletedDateUtc { get; set; }

    public int? DeletedByUserAccountId { get; set; }

    public virtual BusinessUnit BusinessUnit { get; set; } = null!;

    public virtual UserAccount CreatedByUserAccount { get; set; } = null!;

    public virtual UserAccount DeletedByUserAccount { get; set; } = null!;

    public virtual ICollection<Evaluation> Evaluations { get; set; } = new HashSet<Evaluation>();

    /// <summary>
    /// Starts as an empty set; it holds the questions whose QuestionnaireId points at this
    /// questionnaire.
    /// </summary>
    public virtual ICollection<QuestionnaireQuestion> QuestionnaireQuestions { get; set; } = new HashSet<QuestionnaireQuestion>();

    public virtual QuestionnaireStatus QuestionnaireStatus { get; set; } = null!;

    public virtual QuestionnaireType QuestionnaireType { get; set; } = null!;

    public virtual Role Role { get; set; } = null!;

    public virtual UserAccount UpdatedByUserAccount { get; set; } = null!;
}
