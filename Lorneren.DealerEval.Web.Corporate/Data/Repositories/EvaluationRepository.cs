using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

// GetEvaluationListForSyncAsync throws until issue 9 (evaluations) writes it.
public class EvaluationRepository(DealerEvalServerContext context, TimeProvider timeProvider)
    : Repository<Evaluation>(context, timeProvider), IEvaluationRepository
{
    public Task<IList<EvaluationListForSyncItem>> GetEvaluationListForSyncAsync(int userAccountId, EvaluationSyncRequest request, CancellationToken cancellationToken) =>
        throw new NotImplementedException();
}
