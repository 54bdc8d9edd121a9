/*
 * One question in a questionnaire, holding its category, optional group, description, effective
 * and end dates, required and photo flags, up to four photo instructions, fulfillment type,
 * status, sort order and audit fields. It implements ISoftDeletable with a nullable deletion date
 * and user, and links to its questionnaire, fulfillment type, status, users and answers.
 */
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class QuestionnaireQuestion : ISoftDeletable
{
    public Guid QuestionnaireQuestionId { get; set; }

    public Guid QuestionnaireId { get; set; }

    public string QuestionCategory { get; set; } = null!;

    public string? QuestionGroup { get; set; } = null!;

    public string QuestionDescription { get; set; } = null!;

    /// <summary>
    /// Both dates are DateOnly?, so a question can have no start or no end date; nothing here
    /// checks their order.
    /// </summary>
    public DateOnly? EffectiveDate { get; set; }

    public DateOnly? EndDate { get; set; }

    public bool IsRequired { get; set; }

    public bool IsPhotoRequired { get; set; }

    /// <summary>
    /// NumberOfPhotos is independent of IsPhotoRequired and of the four instruction fields; for
    /// example, NumberOfPhotos 2 with only Photo1Instructions set can be stored.
    /// </summary>
    public int NumberOfPhotos { get; set; }

    public string? Photo1Instructions { get; set; } = null!;

    public string? Photo2Instructions { get; set; } = null!;

    public string? Photo3Instructions { get; set; } = null!;

    public string? Photo4Instructions { get; set; } = null!;
    
    public int FulfillmentTypeId { get; set; }

    public int QuestionStatusId { get; set; }

    /// <summary>
    /// SortOrder is a plain int; nothing here prevents two questions from sharing a value or leaves
    /// out gaps.
    /// </summary>
    public int SortOrder { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public int CreatedByUserAccountId { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    public int UpdatedByUserAccountId { get; set; }

    public DateTime? DeletedDateUtc { get; set; }

    public int? DeletedByUserAccountId { get; set; }

    public virtual UserAccount CreatedByUserAccount { get; set; } = null!;

    public virtual UserAccount DeletedByUserAccount { get; set; } = null!;

    public virtual ICollection<EvaluationAnswer> EvaluationAnswers { get; set; } = new HashSet<EvaluationAnswer>();

    public virtual FulfillmentType FulfillmentType { get; set; } = null!;

    public virtual Questionnaire Questionnaire { get; set; } = null!;

    public virtual QuestionStatus QuestionStatus { get; set; } = null!;

    public virtual UserAccount UpdatedByUserAccount { get; set; }
}
