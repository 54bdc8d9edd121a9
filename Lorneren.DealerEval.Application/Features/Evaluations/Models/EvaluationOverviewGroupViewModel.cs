/*
 * Names one question group and holds its answers; the list has no default and starts null.
 */
using System.Collections.Generic;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationOverviewGroupViewModel
{
	public string Name { get; set; }
	public List<EvaluationAnswerViewModel> EvaluationAnswers { get; set; }
}
