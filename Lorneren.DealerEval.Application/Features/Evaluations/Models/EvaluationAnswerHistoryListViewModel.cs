/*
 * Extends a stored answer-history row with display text and named sort keys. FormattedFieldName
 * and IsImageUrl both derive from the raw FieldName. The formatted old and new values pass through
 * unchanged, except on status changes, where the stored value is turned into the status name. The
 * static Sort fields pair a key string with a selector on the base row type, for use through
 * ISortOn.
 */
using Ardalis.SmartEnum;
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Domain.Extensions;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationAnswerHistoryListViewModel : EvaluationAnswerHistoryList, ISortOn<EvaluationAnswerHistoryList>
{
	/// <summary>
	/// Only the status column and the four photo URL columns get friendlier labels, and any other
	/// field name, null included, is shown as stored.
	/// </summary>
	public string FormattedFieldName => FieldName switch
	{
		"EvaluationStatusId" => "Status",
		"Photo1Url" => "Photo 1",
		"Photo2Url" => "Photo 2",
		"Photo3Url" => "Photo 3",
		"Photo4Url" => "Photo 4",
        _ => FieldName
	};

	public static readonly Sort<EvaluationAnswerHistoryList> FieldNameSort = new("FieldName", item => item.FieldName);

	public string FormattedOldValue => GetFormattedValue(OldValue);

	public static readonly Sort<EvaluationAnswerHistoryList> OldValueSort = new("OldValue", item => item.OldValue);

    public string FormattedNewValue => GetFormattedValue(NewValue);

	public static readonly Sort<EvaluationAnswerHistoryList> NewValueSort = new("NewValue", item => item.NewValue);

	/// <summary>
	/// True for exactly the four photo URL fields, marking rows whose old and new values are photo
	/// URLs rather than plain text.
	/// </summary>
	public bool IsImageUrl => FieldName switch
	{
		"Photo1Url" => true,
		"Photo2Url" => true,
		"Photo3Url" => true,
		"Photo4Url" => true,
		_ => false
	};
    
	public static readonly Sort<EvaluationAnswerHistoryList> ChangedDateUtcSort = new("ChangedDateUtc", item => item.ChangedDateUtc);

	public static readonly Sort<EvaluationAnswerHistoryList> ChangedBySort = new("ChangedBy", item => item.ChangedBy);

	public static readonly Sort<EvaluationAnswerHistoryList> ChangeReasonSort = new("ChangeReason", item => item.ChangeReason);

	/// <summary>
	/// Orders by the answer's Guid rather than by any text, so the order follows Guid comparison.
	/// </summary>
	public static readonly Sort<EvaluationAnswerHistoryList> EvaluationAnswerSort = new("EvaluationAnswer", item => item.EvaluationAnswerId);

	public static readonly Sort<EvaluationAnswerHistoryList> QuestionDescriptionSort = new("QuestionDescription", item => item.QuestionDescription);

	private string GetFormattedValue(string originalValue)
	{
		// Values of every field other than the status are returned as stored.
		if (FieldName != "EvaluationStatusId")
			return originalValue;

        // When FromValueOrDefault yields null, the ?. operator makes the shown value null instead
        // of throwing.
        return Domain.Extensions.SmartEnumExtensions.FromValueOrDefault<EvaluationStatuses>(originalValue)?.Name;
    }
}
