/*
 * Clones a questionnaire after checking that it exists and is not Inactive. The copy itself is
 * made by the repository's CloneQuestionnaireAsync, and the Guid it returns is passed back to the
 * caller.
 */
using System.Net;
using AutoMapper;
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Questionnaires.Commands;

public static class CloneQuestionnaire
{
    public record Command(Guid QuestionnaireId, int UserAccountId) : IRequest<Guid>;

    internal class Handler(IQuestionnaireRepository repo) : IRequestHandler<Command, Guid>
    {
        public async Task<Guid> Handle(Command request, CancellationToken cancellationToken)
        {
            var currentInstance = await repo.Items.Where(x => x.QuestionnaireId == request.QuestionnaireId).FirstOrDefaultAsync(cancellationToken);
            
            // A missing id throws NotFoundException before any status check.
            NotFoundException.ThrowIfNull(currentInstance, "A questionnaire with the specified ID was not found.");
            
            // An Inactive source throws DealerEvalException with status 400, so only
            // questionnaires in other statuses reach the repository.
            if (currentInstance.QuestionnaireStatusId == QuestionnaireStatuses.Inactive)
            {
                throw new DealerEvalException(HttpStatusCode.BadRequest, "The questionnaire is inactive and cannot be cloned.");
            }

            return await repo.CloneQuestionnaireAsync(request.QuestionnaireId, request.UserAccountId, cancellationToken);
        }
    }
    
    public class Validator : AbstractValidator<Command>
    {
        public Validator()
        {
            // NotEmpty on a Guid rejects the default Guid value.
            RuleFor(x => x.QuestionnaireId)
                .NotEmpty().WithMessage("A valid questionnaire ID is required.");
        }
    }
}
