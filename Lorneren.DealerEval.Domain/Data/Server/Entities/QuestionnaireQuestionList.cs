/*
 * Flat read row for listing questions: it copies the question fields and adds the questionnaire
 * name, the fulfillment type and status names, and the creator's, updater's and deleter's emails
 * and names.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class QuestionnaireQuestionList
{
    public Guid QuestionnaireQuestionId { get; set; }

    public Guid QuestionnaireId { get; set; }

    public string QuestionnaireName { get; set; } = null!;

    public string QuestionCategory { get; set; } = null!;

    public string? QuestionGroup { get; set; } = null!;

    public string QuestionDescription { get; set; } = null!;

    public DateOnly? EffectiveDate { get; set; }

    public DateOnly? EndDate { get; set; }

    public bool IsRequired { get; set; }

    public bool IsPhotoRequired { get; set; }

    public int NumberOfPhotos { get; set; }

    /// <summary>
    /// The four instruction fields sit alongside NumberOfPhotos without being tied to it, the same
    /// as on QuestionnaireQuestion.
    /// </summary>
    public string? Photo1Instructions { get; set; } = null!;

    public string? Photo2Instructions { get; set; } = null!;

    public string? Photo3Instructions { get; set; } = null!;

    public string? Photo4Instructions { get; set; } = null!;

    public int FulfillmentTypeId { get; set; }

    public string FulfillmentTypeName { get; set; } = null!;

    /// <summary>
    /// The status appears by name only, with no QuestionStatusId, whereas the fulfillment type has
    /// both an id and a name.
    /// </summary>
    public string QuestionStatusName { get; set; } = null!;

    public int SortOrder { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    /// <summary>
    /// DeletedDateUtc is nullable and the deleter fields are plain strings, so the list can hold
    /// rows with no deletion recorded.
    /// </summary>
    public DateTime? DeletedDateUtc { get; set; }

    public int CreatedByUserAccountId { get; set; }

    public string CreatedByEmailAddress { get; set; } = null!;

    public string CreatedByName { get; set; }

    public int UpdatedByUserAccountId { get; set; }

    public string UpdatedByEmailAddress { get; set; } = null!;

    public string UpdatedByName { get; set; }

    public string DeletedByEmailAddress { get; set; }

    public string DeletedByName { get; set; }
}
