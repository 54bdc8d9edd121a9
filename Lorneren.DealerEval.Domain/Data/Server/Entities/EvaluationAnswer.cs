/*
 * One answer within an evaluation. It carries the text, category, group, date window and photo
 * rules of its questionnaire question, together with notes, a fulfillment type, a status and
 * create and update audit fields. Each answer owns positioned image rows.
 */
using System;
using System.Collections.Generic;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class EvaluationAnswer
{
    public Guid EvaluationAnswerId { get; set; }

    public Guid EvaluationId { get; set; }

    public Guid QuestionnaireQuestionId { get; set; }

    public string QuestionDescription { get; set; } = null!;

    public string QuestionCategory { get; set; } = null!;

    public string QuestionGroup { get; set; } = null!;

    /// <summary>
    /// Optional DateOnly window; either end can be null, and neither carries a time of day.
    /// </summary>
    public DateOnly? EffectiveDate { get; set; }

    public DateOnly? EndDate { get; set; }

    public int NumberOfPhotos { get; set; }

    public bool IsRequired { get; set; }

    public bool IsPhotoRequired { get; set; }

    /// <summary>
    /// Four fixed photo slots, each with an instruction and a URL. NumberOfPhotos and
    /// IsPhotoRequired sit apart from them, and EvaluationAnswerImages holds positioned image rows
    /// as well.
    /// </summary>
    public string? Photo1Instructions { get; set; }

    public string? Photo2Instructions { get; set; }

    public string? Photo3Instructions { get; set; }

    public string? Photo4Instructions { get; set; }

    public string? Photo1Url { get; set; }

    public string? Photo2Url { get; set; }

    public string? Photo3Url { get; set; }

    public string? Photo4Url { get; set; }

    public int FulfillmentTypeId { get; set; }

    public string? Notes { get; set; }

    public int SortOrder { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    public int CreatedByUserAccountId { get; set; }

    public int UpdatedByUserAccountId { get; set; }

    public int EvaluationStatusId { get; set; }

    public string? UpdatedReason { get; set; }

    /// <summary>
    /// CreatedByUserAccount and UpdatedByUserAccount are separate navigations over the two required
    /// audit ids.
    /// </summary>
    public virtual UserAccount CreatedByUserAccount { get; set; } = null!;

    public virtual Evaluation Evaluation { get; set; } = null!;

    public virtual ICollection<EvaluationAnswerImage> EvaluationAnswerImages { get; set; } = new HashSet<EvaluationAnswerImage>();

    public virtual EvaluationStatus EvaluationStatus { get; set; } = null!;

    public virtual FulfillmentType FulfillmentType { get; set; } = null!;

    public virtual QuestionnaireQuestion QuestionnaireQuestion { get; set; } = null!;

    public virtual UserAccount UpdatedByUserAccount { get; set; } = null!;
}
