/*
 * Tests the questionnaire API through a signed-in corporate client. The two internal helpers,
 * which the notification tests also use, post a new questionnaire and a new Active, required,
 * quarterly question. A new questionnaire defaults to an Active Compliance one for DistrictDSM in
 * Marine. HistoryQuery gives a time window around now for history searches. The tests cover
 * question sorting, category and questionnaire renames, cloning, both history lists, and the
 * conflict when a second active questionnaire matches an existing one, which Force resolves. They
 * also cover categories refused for a questionnaire type and the refusal to rename or clone an
 * inactive questionnaire.
 */
using System.Net;
using System.Net.Http.Json;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Xunit;

namespace Lorneren.DealerEval.Tests.Server;

public class QuestionnaireApiTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    // Each test uses its own level so that their active questionnaires do not conflict.
    internal static async Task<AddQuestionnaireResponse> AddQuestionnaireAsync(HttpClient client, int level,
        QuestionnaireTypes? type = null, QuestionnaireStatuses? status = null, bool force = false, Roles? role = null) =>
        (await ServerFactory.ReadApiResultAsync<AddQuestionnaireResponse>(await client.PostAsJsonAsync("api/questionnaires", new AddQuestionnaireRequest
        {
            QuestionnaireName = $"Level {level}", QuestionnaireTypeId = type ?? QuestionnaireTypes.Compliance, Level = level,
            BusinessUnitId = BusinessUnits.Marine, RoleId = role ?? Roles.DistrictDSM,
            QuestionnaireStatusId = status ?? QuestionnaireStatuses.Active, Force = force,
        }))).Data!;

    /// <summary>
    /// Returns the raw response, so callers can assert a refusal status or read the new question's
    /// Guid from its envelope; group is optional.
    /// </summary>
    internal static Task<HttpResponseMessage> AddQuestionAsync(HttpClient client, Guid questionnaireId, string category, string description, string? group = null) =>
        client.PostAsJsonAsync($"api/questionnaires/{questionnaireId}/questions", new QuestionModel
        {
            CategoryName = category, GroupName = group, QuestionDescription = description,
            FulfillmentTypeId = FulfillmentTypes.Quarterly, QuestionStatusId = QuestionStatuses.Active, IsRequired = true,
        });

    /// <summary>
    /// Runs from a day before now to a day after, so changes made during the test fall inside it;
    /// 50 rows make one page.
    /// </summary>
    private static object HistoryQuery => new { StartDate = DateTime.UtcNow.AddDays(-1), EndDate = DateTime.UtcNow.AddDays(1), PageStart = 0, PageSize = 50 };

    [Fact]
    public async Task AddQuestions_Sort_RenameCategory_Clone_ShowsTheQuestionsInTheCloneAndTheChangesInBothHistories()
    {
        var client = await server.SignInAsync();
        // Level 1 here does not clash with the notification tests' level 1 questionnaire, because
        // each test class gets its own fixture and database file.
        var id = (await AddQuestionnaireAsync(client, 1)).QuestionnaireId!.Value;
        // The first question is in group Doors, and the second has no group.
        var first = (await ServerFactory.ReadApiResultAsync<Guid>(await AddQuestionAsync(client, id, "Exterior", "Clean?", "Doors"))).Data;
        var second = (await ServerFactory.ReadApiResultAsync<Guid>(await AddQuestionAsync(client, id, "Exterior", "Lit?"))).Data;

        // Sorting sends the ids in their new order, second before first.
        Assert.True((await ServerFactory.ReadApiResultAsync<object>(
            await client.PutAsJsonAsync($"api/questionnaires/{id}/questions/sort", new[] { second, first }))).Succeeded);
        Assert.True((await ServerFactory.ReadApiResultAsync<object>(await client.PutAsJsonAsync($"api/questionnaires/{id}/questions/category/rename",
            new RenameQuestionCategoryRequest { FromName = "Exterior", ToName = "Interior" }))).Succeeded);
        Assert.True((await ServerFactory.ReadApiResultAsync<Guid>(
            await client.PutAsJsonAsync($"api/questionnaires/{id}/rename", new RenameQuestionnaireRequest { Name = "Renamed" }))).Succeeded);
        // Cloning posts no body and returns the clone's id.
        var cloneId = (await ServerFactory.ReadApiResultAsync<Guid>(await client.PostAsync($"api/questionnaires/{id}/clone", null))).Data;

        var clone = (await ServerFactory.ReadApiResultAsync<QuestionnaireModel>(await client.GetAsync($"api/questionnaires/{cloneId}"))).Data!;
        // The clone takes the renamed name with (COPY) appended and starts Inactive.
        Assert.Equal(("Renamed (COPY)", QuestionnaireStatuses.Inactive.Value), (clone.QuestionnaireName, clone.QuestionnaireStatusId));
        var category = Assert.Single(clone.Categories);
        Assert.Equal("Interior", category.CategoryName);
        // Questions across the category's groups keep the sorted order: Lit? then Clean?.
        Assert.Equal(["Lit?", "Clean?"], category.Groups.SelectMany(g => g.Questions).Select(q => q.QuestionDescription));

        var history = (await ServerFactory.ReadApiResultAsync<PagedResult<QuestionnaireHistoryList>>(
            await client.PostAsJsonAsync($"api/questionnaires/{id}/history", HistoryQuery))).Data!;
        // There are exactly two questionnaire history rows, oldest first: the name given at
        // creation, then the new name.
        Assert.Equal(["Level 1", "Renamed"], history.Items.OrderBy(h => h.UpdatedDateUtc).Select(h => h.QuestionnaireName));
        var questionHistory = (await ServerFactory.ReadApiResultAsync<PagedResult<QuestionnaireQuestionHistoryList>>(
            await client.PostAsJsonAsync($"api/questionnaires/{id}/questions/{first}/history", HistoryQuery))).Data!;
        Assert.True(questionHistory.TotalRecords >= 3); // added, sorted, category renamed
        // Every question history row is attributed to the signed-in corporate account.
        Assert.All(questionHistory.Items, h => Assert.Equal("Corporate Administrator", h.UpdatedByName));
    }

    [Fact]
    public async Task AddingAnActiveQuestionnaireLikeAnActiveOne_IsAConflictUnlessForced_AndForcingDeactivatesTheOldOne()
    {
        var client = await server.SignInAsync();
        // Level 2 keeps these three questionnaires apart from the other tests' active ones.
        var old = await AddQuestionnaireAsync(client, 2);

        // This uses the same level and defaults as old, so without Force it is reported as a
        // conflict and is not added.
        var conflict = await AddQuestionnaireAsync(client, 2);
        var forced = await AddQuestionnaireAsync(client, 2, force: true);

        Assert.True(conflict.IsConflict);
        Assert.False(conflict.IsAdded);
        Assert.True(forced.IsAdded);
        var list = (await ServerFactory.ReadApiResultAsync<PagedResult<QuestionnaireList>>(await client.PostAsJsonAsync("api/questionnaires/search",
            new { BusinessUnit = BusinessUnits.Marine.Value, Levels = new[] { 2 }, PageStart = 0, PageSize = 10 }))).Data!;
        // The forced add left old Inactive and made the new one Active.
        Assert.Equal(QuestionnaireStatuses.Inactive.Value, list.Items.Single(q => q.QuestionnaireId == old.QuestionnaireId).QuestionnaireStatusId);
        Assert.Equal(QuestionnaireStatuses.Active.Value, list.Items.Single(q => q.QuestionnaireId == forced.QuestionnaireId).QuestionnaireStatusId);
    }

    [Theory]
    [InlineData(1, "Special Project")]
    [InlineData(2, "Exterior")]
    public async Task QuestionCategoryMustFitTheQuestionnaireType(int typeId, string category)
    {
        var client = await server.SignInAsync();
        // Draft status keeps both theory rows, which share level 3, from conflicting; each row
        // pairs a type id with a category that type does not accept.
        var id = (await AddQuestionnaireAsync(client, 3, QuestionnaireTypes.FromValue(typeId), QuestionnaireStatuses.Draft)).QuestionnaireId!.Value;

        var response = await AddQuestionAsync(client, id, category, "Question");

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // The refusal carries exactly one message.
        Assert.Contains("questionnaires must only have", (await ServerFactory.ReadApiResultAsync<object>(response)).Messages.Single());
    }

    [Fact]
    public async Task InactiveQuestionnaireCannotBeRenamedOrCloned()
    {
        var client = await server.SignInAsync();
        // The questionnaire is created as Inactive, so both the rename and the clone should fail
        // with BadRequest and one message each.
        var id = (await AddQuestionnaireAsync(client, 4, status: QuestionnaireStatuses.Inactive)).QuestionnaireId!.Value;

        var rename = await client.PutAsJsonAsync($"api/questionnaires/{id}/rename", new RenameQuestionnaireRequest { Name = "New" });
        var clone = await client.PostAsync($"api/questionnaires/{id}/clone", null);

        Assert.Equal(HttpStatusCode.BadRequest, rename.StatusCode);
        Assert.Contains("cannot be renamed", (await ServerFactory.ReadApiResultAsync<object>(rename)).Messages.Single());
        Assert.Equal(HttpStatusCode.BadRequest, clone.StatusCode);
        Assert.Contains("cannot be cloned", (await ServerFactory.ReadApiResultAsync<object>(clone)).Messages.Single());
    }
}
