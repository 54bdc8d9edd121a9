/*
 * Dealer repository that extends IRepository<Dealer> with bulk operations. Dealer uploads grouped
 * under a session Guid are uploaded and merged in one call, and the image uploads for a session
 * Guid can be deleted. Dealer detail is merged for a given set of dealer ids. A per-user dealer
 * list for sync is fetched using a DealerSyncRequest.
 */
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace Lorneren.DealerEval.Application.Data.Repositories
{
    public interface IDealerRepository : IRepository<Dealer>
    {
        Task BatchUploadAndMergeDealersAsync(
            Guid sessionId,
            IEnumerable<DealerUpload> dealers,
            CancellationToken cancellationToken);

        Task MergeDealerDetailAsync(
            IEnumerable<int> dealerIds,
            CancellationToken cancellationToken);

        Task<IList<DealerListForSyncItem>> GetDealerListForSyncAsync(
            int userAccountId,
            DealerSyncRequest request,
            CancellationToken cancellationToken);

        Task DeleteDealerImageUploadsAsync(
            Guid sessionId,
            CancellationToken cancellationToken);
    }
}
