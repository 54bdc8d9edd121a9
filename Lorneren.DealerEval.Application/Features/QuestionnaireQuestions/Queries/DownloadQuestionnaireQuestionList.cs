/*
 * Exports the question-list rows of one questionnaire as a CSV file returned as a byte array. The
 * handler filters the repository rows by questionnaire ID, sorts them by SortOrder and loads them
 * into memory. It then hands that list, with the output record map that shapes each row, to the
 * CSV processor.
 */
using CsvHelper.Configuration;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;

namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Queries;

public static class DownloadQuestionnaireQuestionList
{
    public record Query(Guid QuestionnaireId)
      : IRequest<byte[]>;

    internal class Handler : IRequestHandler<Query, byte[]>
    {
        private readonly IRepository<QuestionnaireQuestionList> _repo;
        private readonly ICsvProcessor _csvProcessor;

        public Handler(IRepository<QuestionnaireQuestionList> repo,
            ICsvProcessor csvProcessor)
        {
            _repo = repo;
            _csvProcessor = csvProcessor;
        }

        public async Task<byte[]> Handle(Query request, CancellationToken cancellationToken)
        {
            // Sorting here fixes the row order of the CSV. An ID with no rows gives an empty list
            // rather than an error.
            var questionnaires = await _repo.Items
                .Where(x => x.QuestionnaireId == request.QuestionnaireId)
                .OrderBy(x => x.SortOrder)
                .ToListAsync(cancellationToken);

            return await _csvProcessor.WriteFileAsync<QuestionnaireQuestionList, QuestionnaireQuestionListOutputRecordMap>(questionnaires, cancellationToken);
        }
    }
}
