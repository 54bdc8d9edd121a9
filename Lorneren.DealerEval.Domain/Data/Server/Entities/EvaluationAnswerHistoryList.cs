/*
 * Read model for one field change in an evaluation's answer history: the field name, old and new
 * text, when it changed, by whom and why. EvaluationAnswerId is nullable, so a change need not
 * name an answer.
 */
using System;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class EvaluationAnswerHistoryList
{
    public Guid EvaluationId { get; set; }

    public string? QuestionDescription { get; set; }

    public Guid? EvaluationAnswerId { get; set; }

    public string FieldName { get; set; } = null!;

    public string? OldValue { get; set; }

    public string? NewValue { get; set; }

    public DateTime ChangedDateUtc { get; set; }

    public string? ChangedBy { get; set; }

    public string? ChangeReason { get; set; }
}
