/*
 * Handles an upload command by staging the evaluations under a fresh session id, merging them,
 * then queueing follow-up work. Handle creates the session Guid and writes each evaluation as an
 * upload row. Every row is stamped with one shared UTC time and has its answers serialized to
 * JSON. After saving, it asks the repository to merge that session's rows for the caller's
 * Auth0Id. Finally it sends a Service Bus message with the session id and Auth0Id to the
 * configured queue. The steps run strictly in order, so an exception in saving or merging means no
 * message is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Interfaces;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus;
using Lorneren.DealerEval.Application.Configuration;
using Lorneren.DealerEval.Application.Data.Repositories;
using Evaluation = Lorneren.DealerEval.Domain.Data.Dealer.Entities.Evaluation;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using FluentValidation;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Commands;

public class UploadEvaluations
{
    /// <summary>
    /// Auth0Id is the caller's id and goes to the merge and the queued message, while each row
    /// keeps its own CreatedByAuth0Id from the evaluation.
    /// </summary>
    public record Command(
        IList<Evaluation> Evaluations,
        string Auth0Id) : IRequest<Unit>;

    public class Handler : IRequestHandler<Command, Unit>
    {
        private readonly ILogger<Handler> _logger;
        private readonly TimeProvider _timeProvider;
        private readonly IEvaluationUploadRepository _evaluationUploadRepo;
        private readonly IServiceBusService _serviceBus;
        private readonly AzureServiceBusConfiguration _serviceBusConfig;

        public Handler(
            ILogger<Handler> logger,
            TimeProvider timeProvider,
            IEvaluationUploadRepository evaluationUploadRepo,
            IServiceBusService serviceBus,
            IOptions<AzureServiceBusConfiguration> serviceBusConfig)
        {
            _logger = logger;
            _timeProvider = timeProvider;
            _evaluationUploadRepo = evaluationUploadRepo;
            _serviceBus = serviceBus;
            _serviceBusConfig = serviceBusConfig.Value;
        }

        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            // A new id per command tags this batch's rows, so the merge and the queued message can
            // address exactly them.
            var sessionId = Guid.NewGuid();
            _logger.LogInformation("Uploading {EvaluationCount} evaluations for session {SessionId}", 
                request.Evaluations.Count, sessionId);

            // Rows are saved before the merge because the merge finds them by session id;
            // reordering these calls would merge nothing from this batch.
            await UploadEvaluationsAsync(request, sessionId, cancellationToken);
            await MergeDataAsync(request, sessionId, cancellationToken);

            // The queue name was read from options once in the constructor.
            await _serviceBus.SendMessageAsync(_serviceBusConfig.QueueName, 
                new ProcessEvaluationUploadServiceBusMessage(sessionId, request.Auth0Id), 
                cancellationToken);

            return Unit.Value;
        }

        private async Task UploadEvaluationsAsync(Command request, Guid sessionId, CancellationToken cancellationToken)
        {
            // Read once so every row in the batch gets the same UploadedDateUtc, and evaluations
            // with a null CompletedDateUtc take that same instant.
            var uploadDateNow = _timeProvider.GetUtcNow().DateTime;
            
            // The projection is lazy, so rows are built when the repository enumerates it; answers
            // are stored as a JSON string rather than as child rows.
            var evaluations = request.Evaluations.Select(x => new Domain.Data.Server.Entities.EvaluationUpload
            {
                SessionId = sessionId,
                EvaluationId = x.EvaluationId,
                EvaluationTypeId = x.EvaluationTypeId,
                DealerId = x.DealerId,
                QuestionnaireId = x.QuestionnaireId,
                QuestionnaireName = x.QuestionnaireName,
                QuestionnaireLevel = x.QuestionnaireLevel,
                QuestionnaireBusinessUnitId = x.QuestionnaireBusinessUnitId,
                QuestionnaireRoleId = x.QuestionnaireRoleId,
                QuestionnaireTypeId = x.QuestionnaireTypeId,
                CreatedDateUtc = x.CreatedDateUtc,
                CreatedByAuth0Id = x.CreatedByAuth0Id,
                CompletedDateUtc = x.CompletedDateUtc ?? uploadDateNow,
                UploadedDateUtc = uploadDateNow,
                Answers = JsonSerializer.Serialize(x.Answers)
            });

            await _evaluationUploadRepo.AddRangeAsync(evaluations, cancellationToken);
            await _evaluationUploadRepo.SaveChangesAsync(cancellationToken);
        }

        private async Task MergeDataAsync(Command request, Guid sessionId, CancellationToken cancellationToken)
        {
            // Passes only the session id and caller's Auth0Id; the merging logic itself lives in
            // the repository.
            await _evaluationUploadRepo.MergeEvaluationsAsync(sessionId, request.Auth0Id, cancellationToken);
        }
    }
}
