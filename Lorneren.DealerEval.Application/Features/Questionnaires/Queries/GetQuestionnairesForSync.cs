/*
 * Builds the list of questionnaires a user account should sync. The handler maps the caller's
 * Auth0 id to a user account, then asks the repository for that account's questionnaire rows. It
 * converts each row into a response whose questions arrive as a JSON string. The account lookup
 * must succeed before the repository is called.
 */
using System.Text.Json;
using AutoMapper;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Questionnaires.Queries;

public static class GetQuestionnairesForSync
{
    public record Query(string Auth0Id) : IRequest<IList<QuestionnaireForSyncResponse>>;
    
    internal class Handler(IQuestionnaireRepository repo, IRepository<UserAccount> userAccountRepo) : IRequestHandler<Query, IList<QuestionnaireForSyncResponse>>
    {
        public async Task<IList<QuestionnaireForSyncResponse>> Handle(Query request, CancellationToken cancellationToken)
        {
            // The Auth0 id is the only link to the account. An unknown id throws NotFoundException
            // and no questionnaires are loaded.
            var userAccount = await userAccountRepo.Items.Where(x => x.Auth0Id == request.Auth0Id).FirstOrDefaultAsync(cancellationToken);
            
            Common.Exceptions.NotFoundException.ThrowIfNull(userAccount, "A user account with the specified ID was not found.");

            // The repository is keyed by the internal UserAccountId, not by the Auth0 id.
            var data = await repo.GetQuestionnaireListForSyncAsync(userAccount.UserAccountId, cancellationToken);

            // Fields are copied one to one, and only Questions needs work. Each row's Questions is
            // JSON array text: null or empty becomes an empty list. Otherwise it is parsed with
            // default System.Text.Json options, so JSON property names must match the response's
            // property names in exact case.
            return data.Select(x => new QuestionnaireForSyncResponse
                {
                    QuestionnaireId = x.QuestionnaireId,
                    QuestionnaireName = x.QuestionnaireName,
                    QuestionnaireTypeId = x.QuestionnaireTypeId,
                    QuestionnaireTypeName = x.QuestionnaireTypeName,
                    Level = x.Level,
                    RoleId = x.RoleId,
                    RoleName = x.RoleName,
                    BusinessUnitId = x.BusinessUnitId,
                    BusinessUnitName = x.BusinessUnitName,
                    CreatedDateUtc = x.CreatedDateUtc,
                    CreatedByName = x.CreatedByName,
                    UpdatedDateUtc = x.UpdatedDateUtc,
                    UpdatedByName = x.UpdatedByName,
                    CreatedByEmailAddress = x.CreatedByEmailAddress,
                    UpdatedByEmailAddress = x.UpdatedByEmailAddress,
                    Questions = string.IsNullOrEmpty(x.Questions) ? new List<QuestionnaireQuestionForSyncResponse>() : JsonSerializer.Deserialize<IList<QuestionnaireQuestionForSyncResponse>>(x.Questions)
                })
                .ToList();
        }
    }
}
