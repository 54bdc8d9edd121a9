/*
 * Returns a user's evaluations in the shape a sync client consumes. The handler first resolves the
 * caller's Auth0 id to a UserAccount row and stops if none exists. It then asks the evaluation
 * repository for a list keyed by the internal UserAccountId together with the client's sync
 * request. Each returned row is copied into an EvaluationForSyncResponse. Answers and history
 * arrive as JSON text and are deserialized per row.
 */
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Queries;

public static class GetEvaluationsForSync
{
    public record Query(
        string Auth0Id,
        EvaluationSyncRequest Request) : IRequest<IList<EvaluationForSyncResponse>>;

    /// <summary>
    /// The handler is internal, so it is reached only through MediatR dispatch of Query, not by
    /// direct use outside this assembly.
    /// </summary>
    internal class Handler(
        IEvaluationRepository repo,
        IRepository<UserAccount> userAccountRepo) : IRequestHandler<Query, IList<EvaluationForSyncResponse>>
    {
        private readonly IEvaluationRepository _repo = repo;
        private readonly IRepository<UserAccount> _userAccountRepo = userAccountRepo;

        public async Task<IList<EvaluationForSyncResponse>> Handle(Query request, CancellationToken cancellationToken)
        {
            // FirstOrDefaultAsync yields null when no account has this Auth0 id. If several
            // accounts match, whichever row the database returns first is used, since no ordering
            // is applied.
            UserAccount? userAccount = await _userAccountRepo.Items
                .Where(x => x.Auth0Id == request.Auth0Id)
                .FirstOrDefaultAsync(cancellationToken);

            NotFoundException.ThrowIfNull(userAccount, $"A user account with the specified ID was not found.");

            // The repository is keyed by UserAccountId, not by the Auth0 id, and receives the
            // client's sync request untouched.
            var evaluationListForSync = await _repo.GetEvaluationListForSyncAsync(userAccount.UserAccountId, request.Request, cancellationToken);

            // Answers and History are JSON strings. A null or empty string becomes an empty list.
            // Anything else is parsed with default JsonSerializer options, so "[]" also gives an
            // empty list, while the text "null" gives a null property. Malformed JSON throws and
            // fails the whole request.
            var response = evaluationListForSync.Select(x => new EvaluationForSyncResponse
            {
                EvaluationId = x.EvaluationId,
                EvaluationTypeId = x.EvaluationTypeId,
                DealerId = x.DealerId,
                QuestionnaireId = x.QuestionnaireId,
                QuestionnaireName = x.QuestionnaireName,
                QuestionnaireLevel = x.QuestionnaireLevel,
                QuestionnaireBusinessUnitId = x.QuestionnaireBusinessUnitId,
                QuestionnaireRoleId = x.QuestionnaireRoleId,
                CreatedDateUtc = x.CreatedDateUtc,
                CreatedByAuth0Id = x.CreatedByAuth0Id,
                CreatedByFirstName = x.CreatedByFirstName,
                CreatedByLastName = x.CreatedByLastName,
                CreatedByEmailAddress = x.CreatedByEmailAddress,
                Answers = (string.IsNullOrEmpty(x.Answers)) ? new List<EvaluationAnswerForSyncResponse>() : JsonSerializer.Deserialize<IList<EvaluationAnswerForSyncResponse>>(x.Answers),
                CompletedDateUtc = x.CompletedDateUtc,
                UploadedDateUtc = x.UploadedDateUtc,
                EvaluationStatusId = x.EvaluationStatusId,
                LastEvaluationStatusDateUtc = x.LastEvaluationStatusDateUtc,
                History = (string.IsNullOrEmpty(x.History)) ? new List<EvaluationHistoryForSyncResponse>() : JsonSerializer.Deserialize<IList<EvaluationHistoryForSyncResponse>>(x.History)
            }).ToList();

            // ToList has already run every mapping and deserialization, so the caller receives a
            // fully built list.
            return response;
        }

    }
}
