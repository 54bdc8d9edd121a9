/*
 * Drives the notification API end to end through a signed-in corporate client on the fixture's own
 * SQLite database. Notification builds request bodies and SearchAsync reads back the first search
 * page, so one test can create, find, update and delete a notification and check how its roles are
 * shown. Another test checks that an end date before the start is refused with a message. The last
 * test gives the corporate account the DBM role, then checks that both sync-down endpoints return
 * only what targets that role.
 */
using System.Net;
using System.Net.Http.Json;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Lorneren.DealerEval.Tests.Server;

public class NotificationApiTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// The start is midnight UTC today and the end defaults to seven days later. Severity is Info
    /// and the business unit is Marine unless overridden, and an empty roleIds array is sent as it
    /// is.
    /// </summary>
    private static object Notification(string message, int[] roleIds, int? businessUnitId = null, DateTime? end = null) => new
    {
        Message = message, StartDateUtc = DateTime.UtcNow.Date, EndDateUtc = end ?? DateTime.UtcNow.Date.AddDays(7),
        NotificationSeverityId = NotificationSeverities.Info.Value, BusinessUnitId = businessUnitId ?? BusinessUnits.Marine.Value, RoleIds = roleIds,
    };

    /// <summary>
    /// Searches one business unit, newest first, taking the first 25 rows, and unwraps the paged
    /// items from the ApiResult envelope; Data! assumes the call succeeded.
    /// </summary>
    private static async Task<List<NotificationListViewModel>> SearchAsync(HttpClient client, int businessUnitId) =>
        (await ServerFactory.ReadApiResultAsync<PagedResult<NotificationListViewModel>>(await client.PostAsJsonAsync("api/notifications/search",
            new { BusinessUnitId = businessUnitId, OrderBy = "Date Descending", PageStart = 0, PageSize = 25 }))).Data!.Items.ToList();

    [Fact]
    public async Task CreateSearchUpdateAndDeleteANotification()
    {
        var client = await server.SignInAsync();

        var created = (await ServerFactory.ReadApiResultAsync<NotificationViewModel>(
            await client.PostAsJsonAsync("api/notifications", Notification("Hello", [Roles.DBM.Value], BusinessUnits.Powersports.Value)))).Data!;
        // Single holds because this is the only Powersports notification; the other tests in this
        // class post to the default Marine unit.
        var found = Assert.Single(await SearchAsync(client, BusinessUnits.Powersports.Value));
        // Zone comes back as All, and Author is the full name of the signed-in corporate account.
        Assert.Equal(("Hello", "DBM", "All", "Corporate Administrator"), (found.Message, found.Role, found.Zone, found.Author));

        var updated = await client.PutAsJsonAsync($"api/notifications/{created.NotificationId}",
            Notification("Changed", [Roles.ZoneDSM.Value, Roles.DistrictDSM.Value], BusinessUnits.Powersports.Value));
        Assert.Equal(HttpStatusCode.OK, updated.StatusCode);
        found = Assert.Single(await SearchAsync(client, BusinessUnits.Powersports.Value));
        // Several roles are shown as one comma-separated string, with District DSM first even
        // though ZoneDSM was sent first.
        Assert.Equal(("Changed", "District DSM, Zone DSM"), (found.Message, found.Role));
        // RoleIds come back in that same order.
        Assert.Equal([Roles.DistrictDSM.Value, Roles.ZoneDSM.Value], found.RoleIds);

        Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"api/notifications/{created.NotificationId}")).StatusCode);
        Assert.Empty(await SearchAsync(client, BusinessUnits.Powersports.Value));
    }

    [Fact]
    public async Task NotificationEndingBeforeItStartsIsRefused()
    {
        var client = await server.SignInAsync();

        // The end is one hour before today's UTC midnight, which is the start, so the range runs
        // backwards.
        var response = await client.PostAsJsonAsync("api/notifications", Notification("Backwards", [], end: DateTime.UtcNow.Date.AddHours(-1)));

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Contains("End Date must be after valid Start Date", (await ServerFactory.ReadApiResultAsync<object>(response)).Messages);
    }

    [Fact]
    public async Task SyncDownListsTheActiveQuestionnaireAndTheNotificationsForAUserTheyTarget()
    {
        // The corporate account also holds the DBM role.
        await server.WithDatabaseAsync(async db =>
        {
            var account = await db.UserAccounts.SingleAsync(u => u.EmailAddress == ServerFactory.CorporateEmail);
            // The role is saved before SignInAsync, so the session is created after the account
            // holds DBM.
            db.UserAccountRoles.Add(new UserAccountRole { UserAccountId = account.UserAccountId, RoleId = Roles.DBM });
            await db.SaveChangesAsync();
        });
        var client = await server.SignInAsync();
        // The level 1 Active DBM questionnaire is the one sync should return; the level 2 Draft
        // and the level 3 ZoneDSM questionnaires should not appear.
        var active = (await QuestionnaireApiTests.AddQuestionnaireAsync(client, 1, role: Roles.DBM)).QuestionnaireId!.Value;
        await QuestionnaireApiTests.AddQuestionAsync(client, active, "Exterior", "Clean?");
        await QuestionnaireApiTests.AddQuestionnaireAsync(client, 2, role: Roles.DBM, status: QuestionnaireStatuses.Draft);
        await QuestionnaireApiTests.AddQuestionnaireAsync(client, 3, role: Roles.ZoneDSM);
        await client.PostAsJsonAsync("api/notifications", Notification("For DBMs", [Roles.DBM.Value]));
        await client.PostAsJsonAsync("api/notifications", Notification("For everyone", []));
        await client.PostAsJsonAsync("api/notifications", Notification("For zone DSMs", [Roles.ZoneDSM.Value]));

        var questionnaires = (await ServerFactory.ReadApiResultAsync<List<QuestionnaireForSyncResponse>>(
            await client.GetAsync("api/questionnaires/sync/down"))).Data!;
        var notifications = (await ServerFactory.ReadApiResultAsync<List<NotificationListForSyncItem>>(
            await client.GetAsync("api/notifications/sync/down"))).Data!;

        var questionnaire = Assert.Single(questionnaires);
        Assert.Equal(active, questionnaire.QuestionnaireId);
        Assert.Equal("Clean?", Assert.Single(questionnaire.Questions).QuestionDescription);
        // Sync order is not asserted, so the messages are sorted first; the empty role list
        // reaches this user, while the ZoneDSM notification does not.
        Assert.Equal(["For DBMs", "For everyone"], notifications.Select(n => n.Message).Order());
    }
}
