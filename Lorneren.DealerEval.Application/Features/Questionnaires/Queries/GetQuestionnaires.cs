/*
 * Returns every QuestionnaireList row sorted by QuestionnaireName. The sort and the load run as
 * one asynchronous query on the repository, with no paging or filter.
 */
namespace Lorneren.DealerEval.Application.Features.Questionnaires.Queries;
public static class GetQuestionnaires
{
    public record Query() : IRequest<IList<QuestionnaireList>>;

    internal class Handler : IRequestHandler<Query, IList<QuestionnaireList>>
    {
        private readonly IRepository<QuestionnaireList> _repo;

        public Handler(IRepository<QuestionnaireList> repo)
        {
            _repo = repo;
        }

        public async Task<IList<QuestionnaireList>> Handle(Query request, CancellationToken cancellationToken)
        {
            return await _repo.Items.OrderBy(x => x.QuestionnaireName).ToListAsync(cancellationToken);
        }
    }
}
