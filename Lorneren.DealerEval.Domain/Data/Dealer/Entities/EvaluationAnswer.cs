/*
 * Holds one answer within an evaluation. It carries a copy of the question's text, grouping, date
 * window, requirement flags and up to four photo instructions. It adds the answer's status, notes
 * and sort position, and four fixed photo slots.
 */
using System.Text.Json.Serialization;

namespace Lorneren.DealerEval.Domain.Data.Dealer.Entities;

public class EvaluationAnswer
{
    /// <summary>
    /// System.Text.Json reads and writes this under the name EvaluationAnswerId; changing either
    /// name breaks round trips. A new instance gets a fresh Guid.
    /// </summary>
    [JsonPropertyName("EvaluationAnswerId")]
    public Guid EvaluationAnswerIdentifier { get; set; } = Guid.NewGuid();
    /// <summary>
    /// Points to the QuestionnaireQuestion whose fields are copied below; this class does not keep
    /// the copies in step.
    /// </summary>
    public Guid QuestionnaireQuestionId { get; set; }
    public string QuestionCategory { get; set; }
    public string QuestionGroup { get; set; }
    public string QuestionDescription { get; set; }
    public DateOnly? EffectiveDate { get; set; }
    public DateOnly? EndDate { get; set; }
    public bool IsRequired { get; set; }
    public bool IsPhotoRequired { get; set; }
    /// <summary>
    /// Photos are held in the four fixed slots Photo1 to Photo4, so at most four can be stored per
    /// answer.
    /// </summary>
    public int NumberOfPhotos { get; set; }
    public string Photo1Instructions { get; set; }
    public string Photo2Instructions { get; set; }
    public string Photo3Instructions { get; set; }
    public string Photo4Instructions { get; set; }
    public int FulfillmentTypeId { get; set; }
    public string FulfillmentTypeName { get; set; }
    public string Notes { get; set; }
    /// <summary>
    /// Unlike Evaluation.EvaluationStatusId this is nullable, so an answer may carry no status.
    /// </summary>
    public int? EvaluationStatusId { get; set; }
    public string QuestionStatusName { get; set; }
    public int SortOrder { get; set; }
    /// <summary>
    /// Each slot's id and size are non-nullable, so an empty slot reads Guid.Empty and 0, while
    /// content, type and name may be null.
    /// </summary>
    public Guid Photo1Id { get; set; }
    public string? Photo1Content { get; set; }
    public string? Photo1ContentType { get; set; }
    public string? Photo1FileName { get; set; }
    public long Photo1Size { get; set; }
    public Guid Photo2Id { get; set; }
    public string? Photo2Content { get; set; }
    public string? Photo2ContentType { get; set; }
    public string? Photo2FileName { get; set; }
    public long Photo2Size { get; set; }
    public Guid Photo3Id { get; set; }
    public string? Photo3Content { get; set; }
    public string? Photo3ContentType { get; set; }
    public string? Photo3FileName { get; set; }
    public long Photo3Size { get; set; }
    public Guid Photo4Id { get; set; }
    public string? Photo4Content { get; set; }
    public string? Photo4ContentType { get; set; }
    public string? Photo4FileName { get; set; }
    public long Photo4Size { get; set; }
}
