/*
 * Evaluation repository that adds one query to IRepository<Evaluation>: the list of evaluations to
 * sync for a user account, shaped by an EvaluationSyncRequest.
 */
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Data.Repositories
{
    public interface IEvaluationRepository : IRepository<Evaluation>
    {
        Task<IList<EvaluationListForSyncItem>> GetEvaluationListForSyncAsync(
            int userAccountId,
            EvaluationSyncRequest request,
            CancellationToken cancellationToken);
    }
}
