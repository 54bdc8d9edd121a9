/*
 * Returns just the name of one questionnaire, looked up by its id, and throws NotFoundException
 * when no questionnaire has that id.
 */
using AutoMapper;
using FluentValidation;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Questionnaires.Queries;

public static class GetQuestionnaireSummary
{
    public record Query(Guid QuestionnaireId) : IRequest<QuestionnaireSummaryResponse>;

    internal class Handler(IRepository<Questionnaire> repo) : IRequestHandler<Query, QuestionnaireSummaryResponse>
    {
        public async Task<QuestionnaireSummaryResponse> Handle(Query request, CancellationToken cancellationToken)
        {
            // FirstOrDefaultAsync yields null when no row matches, and ThrowIfNull turns that into
            // a not-found error. After that check the name is read without a further null test.
            var questionnaire = await repo.Items.Where(x => x.QuestionnaireId == request.QuestionnaireId).FirstOrDefaultAsync(cancellationToken);
            
            Common.Exceptions.NotFoundException.ThrowIfNull(questionnaire, "A questionnaire with the specified ID was not found.");
           
            return new QuestionnaireSummaryResponse
            {
                QuestionnaireName = questionnaire.QuestionnaireName
            };
        }
    }
}
