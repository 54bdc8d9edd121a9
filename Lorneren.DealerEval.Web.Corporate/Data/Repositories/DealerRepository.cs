using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

// The members below throw until their issues write them: issue 7 (GetDealerListForSyncAsync),
// issue 8 (BatchUploadAndMergeDealersAsync, MergeDealerDetailAsync, DeleteDealerImageUploadsAsync).
public class DealerRepository(DealerEvalServerContext context, TimeProvider timeProvider)
    : Repository<Dealer>(context, timeProvider), IDealerRepository
{
    public Task BatchUploadAndMergeDealersAsync(Guid sessionId, IEnumerable<DealerUpload> dealers, CancellationToken cancellationToken) =>
        throw new NotImplementedException();

    public Task MergeDealerDetailAsync(IEnumerable<int> dealerIds, CancellationToken cancellationToken) =>
        throw new NotImplementedException();

    public Task<IList<DealerListForSyncItem>> GetDealerListForSyncAsync(int userAccountId, DealerSyncRequest request, CancellationToken cancellationToken) =>
        throw new NotImplementedException();

    public Task DeleteDealerImageUploadsAsync(Guid sessionId, CancellationToken cancellationToken) =>
        throw new NotImplementedException();
}
