/*
 * Loads one questionnaire with its questions and its creating and updating accounts, and throws
 * NotFoundException when the ID matches nothing. It then builds a three-level model: categories,
 * then groups within each category, then questions within each group. Questions with
 * DeletedDateUtc set are left out at every level. Categories and groups are ordered by the lowest
 * SortOrder among their live questions, and questions inside a group are sorted by SortOrder.
 */
namespace Lorneren.DealerEval.Application.Features.Questionnaires.Queries;
public static class GetQuestionnaire
{
    public record Query(Guid QuestionnaireId) : IRequest<QuestionnaireModel>;

    internal class Handler : IRequestHandler<Query, QuestionnaireModel>
    {
        private readonly IRepository<Questionnaire> _repo;

        public Handler(IRepository<Questionnaire> repo)
        {
            _repo = repo;
        }

        public async Task<QuestionnaireModel> Handle(Query request, CancellationToken cancellationToken)
        {
            // The Includes load the question collection and both user accounts in the same query,
            // because the mapping below reads names from the accounts and builds everything else
            // from the loaded questions.
            var questionnaire = await _repo.Items
                .Include(x => x.QuestionnaireQuestions)
                .Include(x => x.CreatedByUserAccount)
                .Include(x => x.UpdatedByUserAccount)
                .Where(x => x.QuestionnaireId == request.QuestionnaireId)
                .FirstOrDefaultAsync(cancellationToken);

            // Past this check questionnaire is non-null, so the property reads below need no null
            // guards for the questionnaire itself.
            NotFoundException.ThrowIfNull(questionnaire, "A questionnaire with the specified ID was not found.");

            // IsDeleted in the model is derived from DeletedDateUtc being set, not read from a
            // stored flag. The creator and updater names are first name, one space and last name.
            var model = new QuestionnaireModel
            {
                QuestionnaireId = questionnaire.QuestionnaireId,
                QuestionnaireName = questionnaire.QuestionnaireName,
                QuestionnaireTypeId = questionnaire.QuestionnaireTypeId,
                Level = questionnaire.Level,
                BusinessUnitId = questionnaire.BusinessUnitId,
                RoleId = questionnaire.RoleId,
                QuestionnaireStatusId = questionnaire.QuestionnaireStatusId,
                IsDeleted = questionnaire.DeletedDateUtc is not null,
                CreatedDateUtc = questionnaire.CreatedDateUtc,
                UpdatedDateUtc = questionnaire.UpdatedDateUtc,
                CreatedByUserAccountId = questionnaire.CreatedByUserAccountId,
                UpdatedByUserAccountId = questionnaire.UpdatedByUserAccountId,
                CreatedByName = questionnaire.CreatedByUserAccount.FirstName + " " + questionnaire.CreatedByUserAccount.LastName,
                UpdatedByName = questionnaire.UpdatedByUserAccount.FirstName + " " + questionnaire.UpdatedByUserAccount.LastName,
                Categories = new List<QuestionCategoryModel>(),
            };

            // Sorting before Distinct makes each category appear where its earliest live question
            // sits, since Distinct keeps the first occurrence of each name. For example, live
            // questions (SortOrder 1, category B), (2, A) and (3, B) give categories [B, A].
            var categories = questionnaire.QuestionnaireQuestions
                .Where(x => x.DeletedDateUtc is null)
                .OrderBy(x => x.SortOrder)
                .Select(x => x.QuestionCategory)
                .Distinct()
                .ToList();

            foreach (var categoryName in categories)
            {
                // This list is not sorted here; the group and question steps below sort it by
                // SortOrder.
                var categoryQuestions = questionnaire.QuestionnaireQuestions
                    .Where(x => x.DeletedDateUtc is null && x.QuestionCategory == categoryName)
                    .ToList();

                var category = new QuestionCategoryModel
                {
                    CategoryName = categoryName,
                    Groups = new List<QuestionGroupModel>(),
                };

                // Groups follow the same first-occurrence rule as categories, but only among this
                // category's questions, so a group name used in two categories appears once under
                // each.
                var groups = categoryQuestions
                    .OrderBy(x => x.SortOrder)
                    .Select(x => x.QuestionGroup)
                    .Distinct()
                    .ToList();

                foreach (var groupName in groups)
                {
                    // categoryQuestions already excludes deleted rows, so the DeletedDateUtc test
                    // here filters nothing more; the real filter is the group name.
                    var questions = categoryQuestions
                        .OrderBy(x => x.SortOrder)
                        .Where(x => x.DeletedDateUtc is null && x.QuestionGroup == groupName)
                        .ToList();

                    // Effective and end dates keep only their year, month and day and get the UTC
                    // kind with no time-zone conversion. A day D becomes D at 00:00:00 for
                    // EffectiveDate and D at 23:59:59 for EndDate, so the end day counts as fully
                    // included. Null dates stay null.
                    var group = new QuestionGroupModel
                    {
                        GroupName = groupName,
                        Questions = questions
                            .OrderBy(x => x.SortOrder)
                            .Select(x =>
                                new QuestionModel
                                {
                                    CategoryName = categoryName,
                                    GroupName = groupName,
                                    QuestionnaireQuestionId = x.QuestionnaireQuestionId,
                                    QuestionnaireId = x.QuestionnaireId,
                                    QuestionCategory = x.QuestionCategory,
                                    QuestionGroup = x.QuestionGroup,
                                    QuestionDescription = x.QuestionDescription,
                                    EffectiveDate = x.EffectiveDate is null ? null : new DateTime(x.EffectiveDate.Value.Year, x.EffectiveDate.Value.Month, x.EffectiveDate.Value.Day, 0, 0, 0, DateTimeKind.Utc),
                                    EndDate = x.EndDate is null ? null : new DateTime(x.EndDate.Value.Year, x.EndDate.Value.Month, x.EndDate.Value.Day, 23, 59, 59, DateTimeKind.Utc),
                                    IsRequired = x.IsRequired,
                                    IsPhotoRequired = x.IsPhotoRequired,
                                    NumberOfPhotos = x.NumberOfPhotos,
                                    Photo1Instructions = x.Photo1Instructions,
                                    Photo2Instructions = x.Photo2Instructions,
                                    Photo3Instructions = x.Photo3Instructions,
                                    Photo4Instructions = x.Photo4Instructions,
                                    FulfillmentTypeId = x.FulfillmentTypeId,
                                    QuestionStatusId = x.QuestionStatusId,
                                    SortOrder = x.SortOrder,
                                })
                            .ToList(),
                    };

                    category.Groups.Add(group);
                }

                model.Categories.Add(category);
            }

            return model;
        }
    }
}
