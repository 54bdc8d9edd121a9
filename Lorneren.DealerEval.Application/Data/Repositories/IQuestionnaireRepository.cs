/*
 * Questionnaire repository that extends IRepository<Questionnaire> with a per-user sync list,
 * cloning, and bulk renames of question categories and groups; each write takes the acting user
 * account id.
 */
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Data.Repositories
{
    public interface IQuestionnaireRepository : IRepository<Questionnaire>
    {
        Task<IList<QuestionnaireListForSyncItem>> GetQuestionnaireListForSyncAsync(
            int userAccountId,
            CancellationToken cancellationToken);

        /// <summary>
        /// Copies the questionnaire given by questionnaireId and returns a Guid for the cloned
        /// questionnaire.
        /// </summary>
        Task<Guid> CloneQuestionnaireAsync(
            Guid questionnaireId,
            int userAccountId,
            CancellationToken cancellationToken);

        /// <summary>
        /// Renames one category label, fromCategory to toCategory, within a single questionnaire's
        /// questions; the group rename below has the same shape.
        /// </summary>
        Task RenameQuestionnaireQuestionCategoryAsync(
            Guid questionnaireId,
            string fromCategory,
            string toCategory,
            int userAccountId,
            CancellationToken cancellationToken);

        Task RenameQuestionnaireQuestionGroupAsync(
            Guid questionnaireId,
            string fromGroup,
            string toGroup,
            int userAccountId,
            CancellationToken cancellationToken);
    }
}
