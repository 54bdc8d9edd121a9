/*
 * Integration tests that send evaluations to the server the way the dealer app does, then read
 * them back through the search, sync down, overview, history, override, delete, CSV, PDF and
 * report endpoints. Each test seeds a dealer and a three-question compliance questionnaire of its
 * own, created by the seeded corporate account. Every read is filtered to that dealer or
 * evaluation, so rows from other tests sharing the ServerFactory database are ignored. UploadAsync
 * builds the dealer-app entity from the saved questions, so its answers carry the server's
 * question ids. Most tests send the Compliant, Not Compliant, Compliant pattern, which makes the
 * evaluation Not Compliant.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Application.Features.Report.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;
using Xunit;
using DealerApp = Lorneren.DealerEval.Domain.Data.Dealer.Entities;

namespace Lorneren.DealerEval.Tests.Server;

/// <summary>Evaluations reach the server as the dealer app sends them: POST api/evaluations/sync/up.</summary>
public class EvaluationTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// The test server's corporate account. The seed reads its id and the uploads name it as
    /// creator, so results show its display name, Corporate Administrator.
    /// </summary>
    private const string CorporateAuth0Id = "auth0|lorneren-corporate";

    // Answers to the three questions below: Compliant, Not Compliant, Compliant, so the evaluation is Not Compliant.
    // The last has no group, as the questionnaire editor allows: its answer is sent with QuestionGroup null.
    private static readonly (string Category, string? Group, string Description)[] Questions =
        [("Exterior", "Signage", "Sign is lit"), ("Exterior", "Signage", "Sign is clean"), ("Interior", null, "Floor is clean")];

    private record Seed(int DealerId, string DealerName, Questionnaire Questionnaire);

    /// <summary>A dealer of its own (Powersports) and a compliance questionnaire with the three questions.</summary>
    private async Task<Seed> SeedAsync()
    {
        // A Guid in the name makes it unique, so rows in shared CSV output can be matched by the
        // dealer name.
        var name = $"Dealer {Guid.NewGuid():N}";
        // A new zone and district for each seed, saved together with the dealer.
        var district = new District { DistrictName = "1", Zone = new Zone { ZoneName = "A" } };
        var dealer = new Dealer
        {
            DealerName = name, DealerNumber = "D1", Level = 1, Address = "1 Main St", City = "Duluth", State = "MN", PostalCode = "55802",
            PhotoLargeUrl = "", SalesDistrict = district, DbmDistrict = district, DealerBusinessUnits = [new DealerBusinessUnit { BusinessUnitId = BusinessUnits.Powersports.Value }],
        };
        // Assigned inside the callback; it is null only until WithDatabaseAsync runs that
        // callback.
        Questionnaire questionnaire = null!;
        await server.WithDatabaseAsync(async db =>
        {
            // SingleAsync requires the corporate account to exist exactly once in the test
            // database.
            var userId = await db.UserAccounts.Where(u => u.Auth0Id == CorporateAuth0Id).Select(u => u.UserAccountId).SingleAsync();
            // The questions get SortOrder 1 to 3 in the order of Questions, and UploadAsync later
            // sorts by it.
            questionnaire = new Questionnaire
            {
                QuestionnaireName = "Compliance", QuestionnaireTypeId = QuestionnaireTypes.Compliance.Value, Level = 1,
                BusinessUnitId = BusinessUnits.Powersports.Value, RoleId = Roles.DistrictDSM.Value, QuestionnaireStatusId = QuestionnaireStatuses.Active.Value,
                CreatedByUserAccountId = userId, UpdatedByUserAccountId = userId,
                QuestionnaireQuestions = Questions.Select((q, i) => new QuestionnaireQuestion
                {
                    QuestionCategory = q.Category, QuestionGroup = q.Group, QuestionDescription = q.Description, FulfillmentTypeId = FulfillmentTypes.Annual.Value,
                    QuestionStatusId = QuestionStatuses.Active.Value, SortOrder = i + 1, CreatedByUserAccountId = userId, UpdatedByUserAccountId = userId,
                }).ToList(),
            };
            db.AddRange(dealer, questionnaire);
            // After the save, the questionnaire object holds the generated question ids that
            // UploadAsync copies into the answers.
            await db.SaveChangesAsync();
        });
        return new Seed(dealer.DealerId, name, questionnaire);
    }

    /// <summary>Sends one evaluation of the seeded questionnaire through sync/up, as the dealer app does; returns it.</summary>
    private static async Task<DealerApp.Evaluation> UploadAsync(HttpClient client, Seed seed, DateTime completed, EvaluationTypes type,
        EvaluationStatuses[] statuses, string? photo = null)
    {
        // Ordered by SortOrder, so the i-th entry of statuses goes to the i-th question.
        var questions = seed.Questionnaire.QuestionnaireQuestions.OrderBy(q => q.SortOrder).ToList();
        // Answers past the end of statuses default to Compliant, so an empty array sends all three
        // as Compliant. Each answer gets a new photo id, but only the first carries content, and
        // only when photo is given.
        var evaluation = new DealerApp.Evaluation
        {
            EvaluationTypeId = type.Value, DealerId = seed.DealerId, QuestionnaireId = seed.Questionnaire.QuestionnaireId,
            QuestionnaireName = "Compliance", QuestionnaireLevel = 1, QuestionnaireBusinessUnitId = BusinessUnits.Powersports.Value,
            QuestionnaireRoleId = Roles.DistrictDSM.Value, QuestionnaireTypeId = QuestionnaireTypes.Compliance.Value,
            CreatedDateUtc = completed, CompletedDateUtc = completed, CreatedByAuth0Id = CorporateAuth0Id,
            Answers = questions.Select((q, i) => new DealerApp.EvaluationAnswer
            {
                QuestionnaireQuestionId = q.QuestionnaireQuestionId, QuestionCategory = q.QuestionCategory, QuestionGroup = q.QuestionGroup,
                QuestionDescription = q.QuestionDescription, FulfillmentTypeId = FulfillmentTypes.Annual.Value, SortOrder = q.SortOrder, Notes = $"Note {i + 1}",
                EvaluationStatusId = statuses.Length > i ? statuses[i].Value : EvaluationStatuses.Compliant.Value,
                Photo1Id = Guid.NewGuid(), Photo1Content = i == 0 ? photo : null, Photo1ContentType = "image/png", Photo1FileName = "sign.png", Photo1Size = 8,
            }).ToList(),
        };
        // sync/up takes an array; one evaluation is sent, and the same object is returned so tests
        // can use its ids to find the server's copy.
        var response = await client.PostAsJsonAsync("api/evaluations/sync/up", new[] { evaluation });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return evaluation;
    }

    /// <summary>
    /// A DSM evaluation completed now, with only the second answer Not Compliant.
    /// </summary>
    private static Task<DealerApp.Evaluation> UploadNotCompliantAsync(HttpClient client, Seed seed, string? photo = null) =>
        UploadAsync(client, seed, DateTime.UtcNow, EvaluationTypes.DSM,
            [EvaluationStatuses.Compliant, EvaluationStatuses.NotCompliant, EvaluationStatuses.Compliant], photo);

    /// <summary>
    /// Sorted newest first and always filtered to one dealer. A null status list is sent as an
    /// empty array, which the tests treat as no status filter.
    /// </summary>
    private static async Task<List<EvaluationViewModel>> SearchAsync(HttpClient client, int dealerId, int[]? salesStatusIds = null) =>
        (await ServerFactory.ReadApiResultAsync<PagedResult<EvaluationViewModel>>(await client.PostAsJsonAsync("api/evaluations/search",
            new { orderBy = "evaldate descending", filters = new { dealerIds = new[] { dealerId }, salesStatusIds = salesStatusIds ?? [] } }))).Data!.Items.ToList();

    /// <summary>
    /// Decodes the API result's byte payload as UTF-8 text.
    /// </summary>
    private static async Task<string> ReadCsvAsync(HttpResponseMessage response) =>
        Encoding.UTF8.GetString((await ServerFactory.ReadApiResultAsync<byte[]>(response)).Data!);

    [Fact]
    public async Task SyncUpThenSearchAndSyncDownFindTheEvaluationWithItsStatusAndPhoto()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();
        // The photo content is a few image bytes in base64, attached to the first answer only.
        var sent = await UploadNotCompliantAsync(client, seed, photo: Convert.ToBase64String("\x89PNG\r\n\x1a\n"u8.ToArray()));

        var found = Assert.Single(await SearchAsync(client, seed.DealerId));
        // DsmName is the display name of the corporate account that created the evaluation.
        Assert.Equal((sent.EvaluationId, seed.DealerName, EvaluationStatuses.NotCompliant.Value, "Corporate Administrator"),
            (found.Id, found.DealerName, found.EvaluationStatusId, found.DsmName));

        // An empty sync request; the evaluation is picked out by id because other evaluations may
        // come back too.
        var down = (await ServerFactory.ReadApiResultAsync<List<EvaluationForSyncResponse>>(
            await client.PostAsJsonAsync("api/evaluations/sync/down", new EvaluationSyncRequest()))).Data!;
        var synced = Assert.Single(down, e => e.EvaluationId == sent.EvaluationId);
        Assert.Equal(EvaluationStatuses.NotCompliant.Value, synced.EvaluationStatusId);
        // The answers come back in the order sent, and the app's answer identifiers become the
        // server's answer ids.
        Assert.Equal(sent.Answers.Select(a => (a.EvaluationAnswerIdentifier, a.QuestionDescription, a.EvaluationStatusId)),
            synced.Answers.Select(a => (a.EvaluationAnswerId, a.QuestionDescription, a.EvaluationStatusId)));

        // The user detail lists dealer ids as one comma-separated string, which now includes the
        // seeded dealer.
        var detail = (await ServerFactory.ReadApiResultAsync<UserAccountDetailItem>(await client.GetAsync("api/user/detail"))).Data!;
        Assert.Contains(seed.DealerId.ToString(), detail.DealerIds.Split(','));

        // The photo goes through the queue to blob storage and becomes the answer's image.
        synced = await ServerFactory.WaitForAsync(async () => (await ServerFactory.ReadApiResultAsync<List<EvaluationForSyncResponse>>(
                await client.PostAsJsonAsync("api/evaluations/sync/down", new EvaluationSyncRequest()))).Data!.Single(e => e.EvaluationId == sent.EvaluationId),
            e => e.Answers[0].AnswerImages.Any(), maxTries: 50);
        // WaitForAsync repeats the sync down, up to 50 tries, until the first answer has an image.
        // The file name and content type then match what was uploaded.
        var image = Assert.Single(synced.Answers[0].AnswerImages);
        Assert.Equal(("sign.png", "image/png"), (image.FileName, image.ContentType));
        // The image URL is rooted at the blob storage address the test host uses.
        Assert.StartsWith("http://127.0.0.1:10000/", image.Url);
    }

    [Fact]
    public async Task OverviewGroupsAnswersByCategoryAndGroupAndExportsCsvAndPdf()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();
        var sent = await UploadNotCompliantAsync(client, seed);

        var overview = (await ServerFactory.ReadApiResultAsync<EvaluationOverviewViewModel>(
            await client.GetAsync($"api/evaluations/{sent.EvaluationId}/overview"))).Data!;
        // Within a category the answers are grouped by QuestionGroup, and the null group appears
        // with an empty name. The descriptions are sorted here, so the group's own answer order is
        // not checked.
        Assert.Equal(["Exterior: Signage: Sign is clean, Sign is lit", "Interior: : Floor is clean"],
            overview.QuestionCategories.SelectMany(c => c.QuestionGroups.Select(g =>
                $"{c.Name}: {g.Name}: {string.Join(", ", g.EvaluationAnswers.Select(a => a.QuestionDescription).Order())}")));
        // Counts are per category: Exterior holds one Compliant and one Not Compliant answer.
        Assert.Equal((1, 1), (overview.QuestionCategories[0].CompliantAnswerCount, overview.QuestionCategories[0].NotCompliantAnswerCount));

        var csv = await ReadCsvAsync(await client.GetAsync($"api/evaluations/{sent.EvaluationId}/overview/export/csv"));
        // The CSV check only requires each question's text to appear somewhere in it.
        Assert.All(Questions, q => Assert.Contains(q.Description, csv));

        var pdf = (await ServerFactory.ReadApiResultAsync<byte[]>(await client.GetAsync($"api/evaluations/{sent.EvaluationId}/overview/export/pdf"))).Data!;
        // A PDF file starts with the bytes %PDF, so only the first four bytes are checked.
        Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
    }

    [Fact]
    public async Task AnAnswerStatusChangeShowsInTheAnswerHistory()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();
        var sent = await UploadNotCompliantAsync(client, seed);
        // The second answer, which is the Not Compliant one.
        var answerId = sent.Answers[1].EvaluationAnswerIdentifier;

        // The answer id goes in both the route and the body, and the change carries a reason.
        var update = await client.PutAsJsonAsync($"api/evaluations/{sent.EvaluationId}/answers/{answerId}",
            new { evaluationAnswerId = answerId, statusId = EvaluationStatuses.Compliant, updatedReason = "Fixed on site" });
        Assert.Equal(HttpStatusCode.OK, update.StatusCode);

        // History is searched for this one answer. A single entry is expected, from Not Compliant
        // to Compliant, with the reason, the author and the question text.
        var history = (await ServerFactory.ReadApiResultAsync<PagedResult<EvaluationAnswerHistoryListViewModel>>(await client.PostAsJsonAsync(
            $"api/evaluations/{sent.EvaluationId}/history", new { evaluationId = sent.EvaluationId, evaluationAnswerId = answerId }))).Data!;
        var change = Assert.Single(history.Items);
        Assert.Equal(("Status", "Not Compliant", "Compliant", "Fixed on site", "Corporate Administrator", "Sign is clean"),
            (change.FormattedFieldName, change.FormattedOldValue, change.FormattedNewValue, change.ChangeReason, change.ChangedBy, change.QuestionDescription));
    }

    [Fact]
    public async Task AnOverrideChangesTheEvaluationsStatusAndTheDealersAndRemovingItRestoresThem()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();
        var sent = await UploadNotCompliantAsync(client, seed);
        // Reads the dealer's stored compliance status straight from DealerDetails on each call, so
        // it shows the latest write.
        var dealerStatus = () => server.WithDatabaseAsync(db => db.DealerDetails
            .Where(d => d.DealerId == seed.DealerId).Select(d => d.DealerComplianceStatusId).SingleAsync());
        // Before any override, the dealer takes the evaluation's Not Compliant status.
        Assert.Equal(EvaluationStatuses.NotCompliant.Value, await dealerStatus());

        // Add, then Remove, in this order. Adding sets both the evaluation and the dealer to
        // Override, and removing puts both back to Not Compliant.
        foreach (var (request, status) in new[] { (OverrideRequestType.Add, EvaluationStatuses.Override), (OverrideRequestType.Remove, EvaluationStatuses.NotCompliant) })
        {
            var response = await client.PostAsJsonAsync($"api/evaluations/{sent.EvaluationId}/override", new OverrideRequestModel { RequestType = request, Reason = "Approved" });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(status.Value, Assert.Single(await SearchAsync(client, seed.DealerId)).EvaluationStatusId);
            Assert.Equal(status.Value, await dealerStatus());
        }
    }

    [Fact]
    public async Task AStatusFilterOfTheDsmEvaluationsLeavesTheDbmEvaluationsUnfiltered()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();
        await UploadNotCompliantAsync(client, seed);
        // A DBM evaluation with no statuses given, so all of its answers are Compliant.
        var dbm = await UploadAsync(client, seed, DateTime.UtcNow, EvaluationTypes.DBM, []);

        // Filtering by the Compliant sales status drops the Not Compliant DSM evaluation. The test
        // expects the DBM one to remain, because this filter applies only to DSM evaluations.
        var found = await SearchAsync(client, seed.DealerId, salesStatusIds: [EvaluationStatuses.Compliant.Value]);

        Assert.Equal(dbm.EvaluationId, Assert.Single(found).Id);
    }

    [Fact]
    public async Task DeleteHidesTheEvaluation()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();
        var sent = await UploadNotCompliantAsync(client, seed);

        // Delete answers 200, after which the search finds nothing and the overview answers 404.
        Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"api/evaluations/{sent.EvaluationId}")).StatusCode);

        Assert.Empty(await SearchAsync(client, seed.DealerId));
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"api/evaluations/{sent.EvaluationId}/overview")).StatusCode);
    }

    [Fact]
    public async Task TheCsvExportsCarryTheRows()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();
        await UploadNotCompliantAsync(client, seed);
        // The same dealer filter is used for all three exports.
        var filters = new { dealerIds = new[] { seed.DealerId } };

        var list = await ReadCsvAsync(await client.PostAsJsonAsync("api/evaluations/export/csv", new { filters }));
        var report = await ReadCsvAsync(await client.PostAsJsonAsync("api/reports/custom/export/csv", new { filters }));
        var withAnswers = await ReadCsvAsync(await client.PostAsJsonAsync("api/reports/custom/export/csv", new { filters, includeQuestionsAndAnswers = true }));

        // Skip(1) drops the header. In both the evaluation list and the report without answers,
        // the evaluation is exactly one row.
        Assert.All(new[] { list, report }, csv => Assert.Single(csv.Split('\n', StringSplitOptions.RemoveEmptyEntries).Skip(1), row => row.Contains(seed.DealerName)));
        // With questions and answers included, the evaluation takes one row per question.
        Assert.Equal(Questions.Length, withAnswers.Split('\n', StringSplitOptions.RemoveEmptyEntries).Count(row => row.Contains(seed.DealerName)));
        Assert.All(Questions, q => Assert.Contains(q.Description, withAnswers));
    }

    [Fact]
    public async Task TheMonthlySummaryAndTheCustomMetricsCountWhatWasSent()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();
        // A fixed past month in UTC, set apart from the current-time uploads of the other tests,
        // so the one-month summary range holds only these two.
        var march = new DateTime(2023, 3, 15, 12, 0, 0, DateTimeKind.Utc);
        await UploadAsync(client, seed, march, EvaluationTypes.DSM, [EvaluationStatuses.Compliant]);
        await UploadAsync(client, seed, march, EvaluationTypes.DBM, [EvaluationStatuses.NotCompliant]);

        var summary = (await ServerFactory.ReadApiResultAsync<PagedResult<EvaluationSummaryReportViewModel>>(await client.PostAsJsonAsync(
            "api/reports/summary", new { businessUnitId = BusinessUnits.Powersports.Value, fromDate = new DateTime(2023, 3, 1), toDate = new DateTime(2023, 3, 31) }))).Data!;
        var month = Assert.Single(summary.Items);
        // One DSM and one DBM evaluation in the month, the first Compliant and the second Not
        // Compliant, so each count is 1.
        Assert.Equal((2023, 3, 1, 1, 1, 1), (month.Year, month.Month, month.DSMs, month.DBMs, month.Compliant, month.NotCompliant));

        var metrics = (await ServerFactory.ReadApiResultAsync<CustomReportMetricsViewModel>(await client.PostAsJsonAsync(
            "api/reports/custom/metrics", new { filters = new { dealerIds = new[] { seed.DealerId } } }))).Data!;
        // Metrics cover only this dealer: one dealer, with one Compliant and one Not Compliant
        // evaluation and no override.
        Assert.Equal((1, 1, 1, 0), (metrics.UniqueDealers, metrics.Compliant, metrics.NotCompliant, metrics.Override));
    }

    [Fact]
    public async Task AnOverrideOfAMissingEvaluationAndAnAnswerUpdateWithoutAReasonAreRefused()
    {
        // Nothing is seeded; both requests use evaluation ids that don't exist.
        var client = await server.SignInAsync();

        var overrideResponse = await client.PostAsJsonAsync($"api/evaluations/{Guid.NewGuid()}/override",
            new OverrideRequestModel { RequestType = OverrideRequestType.Add, Reason = "Approved" });
        var answerId = Guid.NewGuid();
        // The empty updatedReason is what this request is expected to be refused for.
        var updateResponse = await client.PutAsJsonAsync($"api/evaluations/{Guid.NewGuid()}/answers/{answerId}",
            new { evaluationAnswerId = answerId, statusId = EvaluationStatuses.Compliant, updatedReason = "" });

        Assert.Equal((HttpStatusCode.BadRequest, HttpStatusCode.BadRequest), (overrideResponse.StatusCode, updateResponse.StatusCode));
        // Messages carries the error text for each refusal.
        Assert.Contains("Evaluation not found", (await ServerFactory.ReadApiResultAsync<object>(overrideResponse)).Messages);
        Assert.Contains("A reason for change is required", (await ServerFactory.ReadApiResultAsync<object>(updateResponse)).Messages);
    }
}
