/*
 * Repository of EvaluationUpload rows that also merges the uploads of one session, identified by a
 * Guid, with an Auth0 id passed along; the token is optional.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Data.Repositories
{
    public interface IEvaluationUploadRepository : IRepository<EvaluationUpload>
    {
        Task MergeEvaluationsAsync(
            Guid sessionId,
            string auth0Id,
            CancellationToken cancellationToken = default);
    }
}
