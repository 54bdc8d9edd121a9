/*
 * Request for a sync, carrying an optional last sync time and the ids of evaluations already held;
 * the id list starts empty.
 */
using System;
using System.Collections.Generic;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationSyncRequest
{
	public DateTime? LastSyncDateUtc { get; set; }
	public IList<Guid> ExistingEvaluationIds { get; set; } = new List<Guid>();
}
