/*
 * Loads every QuestionnaireList row through the repository and passes the whole list to the CSV
 * processor, which writes it with QuestionnaireListOutputRecordMap and returns the file as a byte
 * array.
 */
namespace Lorneren.DealerEval.Application.Features.Questionnaires.Queries;
public static class DownloadQuestionnaireList
{
    public record Query() : IRequest<byte[]>;

    internal class Handler : IRequestHandler<Query, byte[]>
    {
        private readonly IRepository<QuestionnaireList> _repo;
        private readonly ICsvProcessor _csvProcessor;

        public Handler(IRepository<QuestionnaireList> repo, ICsvProcessor csvProcessor)
        {
            _repo = repo;
            _csvProcessor = csvProcessor;
        }

        public async Task<byte[]> Handle(Query request, CancellationToken cancellationToken)
        {
            // No filter or sort is applied, so rows reach the CSV in store order.
            var list = await _repo.Items.ToListAsync(cancellationToken);

            return await _csvProcessor.WriteFileAsync<QuestionnaireList, QuestionnaireListOutputRecordMap>(list, cancellationToken);
        }
    }
}
