using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

// The members below throw until issue 10 (questionnaires, questions and notifications) writes them.
public class QuestionnaireRepository(DealerEvalServerContext context, TimeProvider timeProvider)
    : Repository<Questionnaire>(context, timeProvider), IQuestionnaireRepository
{
    public Task<IList<QuestionnaireListForSyncItem>> GetQuestionnaireListForSyncAsync(int userAccountId, CancellationToken cancellationToken) =>
        throw new NotImplementedException();

    public Task<Guid> CloneQuestionnaireAsync(Guid questionnaireId, int userAccountId, CancellationToken cancellationToken) =>
        throw new NotImplementedException();

    public Task RenameQuestionnaireQuestionCategoryAsync(Guid questionnaireId, string fromCategory, string toCategory, int userAccountId, CancellationToken cancellationToken) =>
        throw new NotImplementedException();

    public Task RenameQuestionnaireQuestionGroupAsync(Guid questionnaireId, string fromGroup, string toGroup, int userAccountId, CancellationToken cancellationToken) =>
        throw new NotImplementedException();
}
