using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

// MergeEvaluationsAsync throws until issue 9 (evaluations) writes it.
public class EvaluationUploadRepository(DealerEvalServerContext context, TimeProvider timeProvider)
    : Repository<EvaluationUpload>(context, timeProvider), IEvaluationUploadRepository
{
    public Task MergeEvaluationsAsync(Guid sessionId, string auth0Id, CancellationToken cancellationToken = default) =>
        throw new NotImplementedException();
}
