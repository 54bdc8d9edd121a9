/*
 * Declares the client call that updates one answer's status within a given evaluation and returns
 * an ApiResult.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;

namespace Lorneren.DealerEval.Web.Shared.Services.Interfaces;

public interface IEvaluationAnswerService
{
    Task<ApiResult> UpdateAnswerStatusAsync(Guid evaluationId, EvaluationAnswerViewModel answer, CancellationToken cancellationToken);
}
