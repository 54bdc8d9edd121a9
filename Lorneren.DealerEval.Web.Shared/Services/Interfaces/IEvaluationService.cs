/*
 * Declares the client operations for evaluations. They cover searching evaluations and answer
 * history, fetching an overview, deleting, exporting CSV or PDF as raw bytes, adding override
 * requests, and pulling or uploading evaluations for sync. Every call except GetEvaluationsAsync
 * takes a cancellation token.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using Lorneren.DealerEval.Domain.Data.Dealer.Entities;

namespace Lorneren.DealerEval.Web.Shared.Services.Interfaces;

public interface IEvaluationService
{
    Task<ApiResult<PagedResult<EvaluationAnswerHistoryListViewModel>>> SearchHistoryAsync(SearchEvaluationHistory.Query request, CancellationToken cancellationToken);
    Task<PagedResult<EvaluationViewModel>> SearchAsync(SearchEvaluations.Query request, CancellationToken cancellationToken);
    Task<ApiResult<EvaluationOverviewViewModel>> GetOverviewAsync(Guid evaluationId, CancellationToken cancellationToken);
    Task DeleteEvaluationAsync(Guid evaluationId, CancellationToken cancellationToken);
    /// <summary>
    /// Builds a CSV from a search query, while the overload below exports a single evaluation by
    /// its id.
    /// </summary>
    Task<byte[]> GetCsvExportAsync(GetEvaluationsCsv.Query request, CancellationToken cancellationToken);
    Task<byte[]> GetCsvExportAsync(Guid evaluationId, CancellationToken cancellationToken);
    Task<byte[]> GetPdfExportAsync(Guid evaluationId, CancellationToken cancellationToken);
    Task<ApiResult> AddOverrideRequestAsync(Guid evaluationId, OverrideRequestModel request, CancellationToken cancellationToken);
    /// <summary>
    /// Fetches evaluations for sync; unlike the other calls, it cannot be cancelled.
    /// </summary>
    Task<ApiResult<IList<EvaluationForSyncResponse>>> GetEvaluationsAsync(EvaluationSyncRequest request);
    Task<ApiResult> UploadEvaluationsAsync(IList<Evaluation> evaluations, CancellationToken cancellationToken);
}
