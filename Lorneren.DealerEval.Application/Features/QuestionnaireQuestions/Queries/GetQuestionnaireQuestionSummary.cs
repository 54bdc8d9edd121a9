/*
 * Looks up one question within a given questionnaire and returns the questionnaire's name with the
 * question's description. The handler loads the question with its questionnaire attached and
 * throws a not-found exception when nothing matches. Otherwise it copies the two fields into the
 * response.
 */
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;

namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Queries;

public static class GetQuestionnaireQuestionSummary
{
    public record Query(Guid QuestionnaireId, Guid QuestionnaireQuestionId)
    : IRequest<QuestionnaireQuestionSummaryResponse>;

    internal class Handler : IRequestHandler<Query, QuestionnaireQuestionSummaryResponse>
    {
        private readonly IRepository<QuestionnaireQuestion> _repo;

        public Handler(IRepository<QuestionnaireQuestion> repo)
        {
            _repo = repo;
        }

        public async Task<QuestionnaireQuestionSummaryResponse> Handle(Query request, CancellationToken cancellationToken)
        {
            // Matching on both IDs means a question ID that belongs to a different questionnaire
            // is reported as not found. The Include loads Questionnaire so that its name can be
            // read below.
            var question = await _repo.Items
                .Include(x => x.Questionnaire)
                .FirstOrDefaultAsync(x => x.QuestionnaireId == request.QuestionnaireId && x.QuestionnaireQuestionId == request.QuestionnaireQuestionId, cancellationToken);

            NotFoundException.ThrowIfNull(question, "A question with the specified ID was not found.");

            return new QuestionnaireQuestionSummaryResponse
            {
                QuestionnaireName = question.Questionnaire.QuestionnaireName,
                QuestionDescription = question.QuestionDescription
            };
        }
    }
}
