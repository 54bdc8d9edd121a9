/*
 * Integration tests of the server's dealer, DSM and DBM endpoints, run against the shared
 * ServerFactory host with a signed-in client. Each test seeds a zone and dealers of its own under
 * a random six-character tag. It then runs MergeDealerDetail for the three dealers before making
 * any request. Searches are narrowed to the seeded zone, tag or ids, so rows left by other tests
 * in the same database don't change the results. Responses are read through
 * ServerFactory.ReadApiResultAsync, and the tests compare status texts, counts, paging and CSV
 * lines with what the seed implies.
 */
using System.Net.Http.Json;
using System.Text;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.DBMs.Models;
using Lorneren.DealerEval.Application.Features.Dealers.Commands;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Features.DSMs.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Lorneren.DealerEval.Tests.Server;

/// <summary>Dealers, DSMs and DBMs and the dealer app's dealer sync down.</summary>
public class DealerTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// A zone of its own with districts D1 and D2 and dealers: Alpha (D1; Powersports and Marine; DSM evaluations: an older Not Compliant
    /// and a newer one now Compliant; DBM: Not Compliant long ago), Bravo (D1; Powersports; no evaluations; a small photo) and
    /// Charlie (D2; Power Equipment; DSM Override). A district DSM of D1 (Powersports, Marine) and a DBM of the zone (the same).
    /// </summary>
    private record Seed(string Tag, int ZoneId, string ZoneName, int AlphaId, int BravoId, int CharlieId, int DsmId, int DbmId, int ZoneDsmId);

    private async Task<Seed> SeedAsync()
    {
        // The first six hex characters of a new Guid are added to names and numbers, so this
        // call's rows can be told apart from rows other tests seed into the same database.
        var tag = Guid.NewGuid().ToString("N")[..6];
        var d1 = new District { DistrictName = "D1" };
        // The zone and both districts are new entities, so saving the dealers inserts them too and
        // gives them ids.
        var zone = new Zone { ZoneName = "Z" + tag, Districts = [d1, new District { DistrictName = "D2" }] };
        // The dealer number is the name's first letter plus the tag, and one district serves as
        // both the sales district and the DBM district.
        Dealer NewDealer(string name, District district, params int[] businessUnitIds) => new()
        {
            DealerNumber = name[..1] + tag, DealerName = $"{name} {tag}", Level = 2, Address = "1 Main St", City = "Madison", State = "WI",
            PostalCode = "53703", PhotoLargeUrl = "", SalesDistrict = district, DbmDistrict = district,
            DealerBusinessUnits = businessUnitIds.Select(id => new DealerBusinessUnit { BusinessUnitId = id }).ToList(),
        };
        var alpha = NewDealer("Alpha", d1, BusinessUnits.Powersports, BusinessUnits.Marine);
        var bravo = NewDealer("Bravo", d1, BusinessUnits.Powersports);
        // Only Bravo has small photo content; the sync-down test expects it only when photos are
        // requested.
        bravo.PhotoSmallContent = "aGVsbG8=";
        var charlie = NewDealer("Charlie", zone.Districts.Last(), BusinessUnits.PowerEquipment);
        // Only the DistrictDSM user gets a district (D1); the DBM and the zone DSM are tied to the
        // zone alone. All three cover Powersports and Marine.
        UserAccount NewUser(string name, int roleId) => new()
        {
            FirstName = name, LastName = tag, EmailAddress = $"{name}.{tag}@lorneren.example", Auth0Id = $"auth0|{name}{tag}",
            IsActive = true, IsVerified = true, Zone = zone, District = roleId == Roles.DistrictDSM ? d1 : null,
            UserAccountRoles = [new UserAccountRole { RoleId = roleId }],
            UserAccountBusinessUnits = [new UserAccountBusinessUnit { BusinessUnitId = BusinessUnits.Powersports }, new UserAccountBusinessUnit { BusinessUnitId = BusinessUnits.Marine }],
        };
        var dsm = NewUser("Dana", Roles.DistrictDSM);
        var dbm = NewUser("Bert", Roles.DBM);
        var zoneDsm = NewUser("Zed", Roles.ZoneDSM);
        // One questionnaire is shared by every seeded evaluation.
        var questionnaire = new Questionnaire
        {
            QuestionnaireId = Guid.NewGuid(), QuestionnaireName = "Q", Level = 2, BusinessUnitId = BusinessUnits.Powersports, RoleId = Roles.DistrictDSM,
            QuestionnaireStatusId = QuestionnaireStatuses.Active,
            CreatedByUserAccountId = 1, UpdatedByUserAccountId = 1,
        };
        // Each given status becomes a history row dated i days after the completion date, so the
        // last status listed is the newest one.
        Evaluation NewEvaluation(Dealer dealer, EvaluationTypes type, DateTime completed, params EvaluationStatuses[] statuses) => new()
        {
            EvaluationId = Guid.NewGuid(), EvaluationTypeId = type, Dealer = dealer, Questionnaire = questionnaire, QuestionnaireName = "Q",
            QuestionnaireLevel = 2, QuestionnaireBusinessUnitId = BusinessUnits.Powersports, QuestionnaireRoleId = Roles.DistrictDSM,
            QuestionnaireTypeId = QuestionnaireTypes.Compliance,
            CreatedDateUtc = completed, CreatedByUserAccountId = 1, CompletedDateUtc = completed, CompletedByUserAccountId = 1,
            EvaluationStatusHistories = statuses.Select((s, i) => new EvaluationStatusHistory
                { EvaluationStatusId = s, CreatedByUserAccountId = 1, CreatedDateUtc = completed.AddDays(i) }).ToList(),
        };

        await server.WithDatabaseAsync(db =>
        {
            // AddRange adds the whole object graphs, so the zone, districts, business unit links
            // and roles are inserted along with the dealers and users.
            db.AddRange(alpha, bravo, charlie, dsm, dbm, zoneDsm);
            db.UserAccountLogins.Add(new UserAccountLogin { UserAccount = dsm, Timestamp = new DateTime(2025, 2, 3), UserAccountLoginTypeId = UserAccountLoginTypes.CorporateApp, WasSuccessful = true });
            db.Evaluations.AddRange(
                NewEvaluation(alpha, EvaluationTypes.DSM, new DateTime(2024, 6, 1), EvaluationStatuses.NotCompliant),
                NewEvaluation(alpha, EvaluationTypes.DSM, new DateTime(2025, 1, 15), EvaluationStatuses.InProcess, EvaluationStatuses.Compliant),
                NewEvaluation(alpha, EvaluationTypes.DBM, new DateTime(2020, 1, 10), EvaluationStatuses.NotCompliant),
                NewEvaluation(charlie, EvaluationTypes.DSM, new DateTime(2025, 1, 20), EvaluationStatuses.NotCompliant, EvaluationStatuses.Override));
            // The lambda returns the save task, so WithDatabaseAsync can await it.
            return db.SaveChangesAsync();
        });
        // The merge runs after the save because the dealer ids exist only once the rows are
        // inserted. It is sent through MediatR in a scope of its own.
        using (var scope = server.Services.CreateScope())
        {
            await scope.ServiceProvider.GetRequiredService<ISender>().Send(new MergeDealerDetail.Command([alpha.DealerId, bravo.DealerId, charlie.DealerId]));
        }

        // The ids are read here, after SaveChanges has filled them in.
        return new Seed(tag, zone.ZoneId, zone.ZoneName, alpha.DealerId, bravo.DealerId, charlie.DealerId, dsm.UserAccountId, dbm.UserAccountId, zoneDsm.UserAccountId);
    }

    /// <summary>
    /// Posts the query as JSON and returns the paged payload; Data is taken to be present.
    /// </summary>
    private static async Task<PagedResult<T>> PostSearchAsync<T>(HttpClient client, string route, object query) =>
        (await ServerFactory.ReadApiResultAsync<PagedResult<T>>(await client.PostAsJsonAsync(route, query))).Data!;

    /// <summary>
    /// The CSV arrives as bytes inside the API result. Splitting on CRLF leaves an empty last
    /// element when the file ends with a line break.
    /// </summary>
    private static async Task<string[]> ReadCsvLinesAsync(HttpResponseMessage response) =>
        Encoding.UTF8.GetString((await ServerFactory.ReadApiResultAsync<byte[]>(response)).Data!).Split("\r\n");

    [Fact]
    public async Task DealerSearchWithAFilter_DealerDetail_AndDealerCsv()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();

        // The upper-cased name plus the tag checks that the text search ignores case. The
        // Powersports filter still matches Alpha, which has both units.
        var found = await PostSearchAsync<DealerViewModel>(client, "api/dealers/search",
            new { searchCriteria = ("Alpha " + seed.Tag).ToUpperInvariant(), businessUnitIds = new[] { BusinessUnits.Powersports.Value }, orderBy = "dealer ascending", pageStart = 0, pageSize = 10 });
        var dealer = (await ServerFactory.ReadApiResultAsync<DealerViewModel>(await client.GetAsync($"api/dealers/{seed.AlphaId}"))).Data!;
        var csv = await ReadCsvLinesAsync(await client.GetAsync("api/dealers/export/csv"));

        Assert.Equal(seed.AlphaId, Assert.Single(found.Items).DealerId);
        Assert.Equal([BusinessUnits.Powersports, BusinessUnits.Marine], dealer.BusinessUnits);
        // Expected texts: the DSM column shows the newest DSM evaluation with its completion date
        // in M/d/yy form, and the DBM column shows Not Compliant (Cured).
        Assert.Equal(("Compliant (1/15/25)", "Not Compliant (Cured)"), (dealer.DsmStatusDisplay, dealer.DbmStatusDisplay));
        // The dealer's status id is Not Compliant while its display text is the Cured form.
        Assert.Equal((EvaluationStatuses.NotCompliant.Value, "Not Compliant (Cured)"), (dealer.DealerComplianceStatusId, dealer.DealerStatusDisplay));
        // The latest Not Compliant DSM evaluation is the older one, because the newer one ended
        // Compliant.
        Assert.Equal(new DateTime(2024, 6, 1), dealer.LatestNotCompliantDsmEvaluationDateUtc);
        // The export request sends no filter, so dealers from other tests can appear. Only the
        // header is checked by position; the seeded rows are looked for anywhere in the file.
        Assert.Equal("Name,Level,Sales Zone,Sales District,DBM Zone,DBM District,State,DSM Status,DBM Status", csv[0]);
        Assert.Contains($"Alpha {seed.Tag},2,{seed.ZoneName},D1,{seed.ZoneName},D1,WI,Compliant (1/15/25),Not Compliant (Cured)", csv);
        // A dealer with no evaluations of either type shows No Records in both columns.
        Assert.Contains($"Bravo {seed.Tag},2,{seed.ZoneName},D1,{seed.ZoneName},D1,WI,No Records,No Records", csv);
    }

    // A dealer without evaluations of a type is No Records for it; the business units filter through DealerBusinessUnit.
    [Theory]
    [InlineData(new int[0], new[] { 4 }, new int[0], "Bravo")]
    [InlineData(new int[0], new int[0], new[] { 4 }, "Bravo,Charlie")]
    [InlineData(new[] { 1 }, new int[0], new int[0], "Alpha,Bravo")]
    public async Task DealerSearchFiltersByStatusAndBusinessUnit(int[] businessUnitIds, int[] dsmComplianceStatusIds, int[] dbmEvaluationStatusIds, string expected)
    {
        // The same id 4 selects only Bravo as a DSM status but Bravo and Charlie as a DBM status,
        // because only Bravo lacks a DSM evaluation and only Alpha has a DBM one. Business unit 1
        // gives Alpha and Bravo.
        var seed = await SeedAsync();
        var client = await server.SignInAsync();

        // The zone filter limits the results to the three seeded dealers; the cases treat an empty
        // array as no filter on that field.
        var found = await PostSearchAsync<DealerViewModel>(client, "api/dealers/search", new
        {
            salesZoneIds = new[] { seed.ZoneId }, businessUnitIds, dsmComplianceStatusIds, dbmEvaluationStatusIds, orderBy = "dealer ascending",
        });

        // Compares the first words of the names, in ascending order, as one comma-joined string.
        Assert.Equal(expected, string.Join(",", found.Items.Select(d => d.DealerName.Split(' ')[0])));
    }

    [Fact]
    public async Task DealerSearchPagesAndSortsByANamedSort()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();
        // pageStart is a page index and not a row offset: page 1 of size 2 holds only the third
        // dealer. The capital D in Descending checks that the sort name is matched regardless of
        // case.
        object Page(int pageStart) => new { salesZoneIds = new[] { seed.ZoneId }, orderBy = "dealer Descending", pageStart, pageSize = 2 };

        var first = await PostSearchAsync<DealerViewModel>(client, "api/dealers/search", Page(0));
        var second = await PostSearchAsync<DealerViewModel>(client, "api/dealers/search", Page(1));

        Assert.Equal([seed.CharlieId, seed.BravoId], first.Items.Select(d => d.DealerId));
        Assert.Equal([seed.AlphaId], second.Items.Select(d => d.DealerId));
        // Three dealers at two per page make two pages. PageNumber counts from one, so pageStart 1
        // reports page 2.
        Assert.Equal((3, 2, 2), (first.TotalRecords, first.TotalPages, second.PageNumber));
    }

    [Fact]
    public async Task DsmListPerBusinessUnit_AndDsmCsv()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();

        // Searching by the DSM id alone counts every business unit of the DSM. The Marine filter
        // narrows this to Alpha, D1's only Marine dealer.
        var all = Assert.Single((await PostSearchAsync<DSMViewModel>(client, "api/dsms/search", new { dsmId = seed.DsmId })).Items);
        var marine = Assert.Single((await PostSearchAsync<DSMViewModel>(client, "api/dsms/search", new { dsmId = seed.DsmId, businessUnitId = BusinessUnits.Marine.Value })).Items);
        var csv = await ReadCsvLinesAsync(await client.GetAsync("api/dsms/export/csv"));
        // The search by dealer returns the DSMs who cover Charlie.
        var byDealer = await PostSearchAsync<DSMViewModel>(client, "api/dsms/search", new { dealerId = seed.CharlieId });

        Assert.Equal([seed.ZoneDsmId], byDealer.Items.Select(d => d.UserAccountId)); // the zone DSM covers D2; the district DSM only D1
        // Of the two D1 dealers, Alpha's newest DSM evaluation is Compliant and Bravo has none.
        // Charlie is in D2 and is not counted.
        Assert.Equal((2, 1, 0, 0, 1), (all.TotalDealers, all.Compliant, all.NotCompliant, all.Override, all.NoRecord));
        // The last login comes from the login row seeded for this DSM.
        Assert.Equal(("D1", Roles.DistrictDSM, new DateTime(2025, 2, 3)), (all.District!.Name, all.Role, all.LastLoginDateUtc));
        Assert.Equal((1, 1, 0), (marine.TotalDealers, marine.Compliant, marine.NoRecord));
        Assert.Equal("DSM,Last Login,Zone,District,Compliant,NotCompliant,Override,No Record", csv[0]);
        // This export writes the login date as MM/dd/yyyy.
        Assert.Contains($"Dana {seed.Tag},02/03/2025,{seed.ZoneName},D1,1,0,0,1", csv);
    }

    [Fact]
    public async Task DbmList_AndItsDealersCsv()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();

        var dbm = Assert.Single((await PostSearchAsync<DBMViewModel>(client, "api/dbms/search", new { dbmId = seed.DbmId })).Items);
        var csv = await ReadCsvLinesAsync(await client.PostAsJsonAsync("api/dbms/dealers/export/csv", new { zoneId = seed.ZoneId, businessUnitIds = new[] { BusinessUnits.Powersports.Value, BusinessUnits.Marine.Value } }));

        // The DBM covers the zone's Powersports and Marine dealers, Alpha and Bravo, and Charlie's
        // Power Equipment unit falls outside that. Alpha's only DBM result counts as Not Compliant
        // and Bravo counts as No Record. No login row was seeded for the DBM, so the last login is
        // null.
        Assert.Equal((seed.ZoneName, 2, 0, 1, 1, null), (dbm.Zone.Name, dbm.TotalDealers, dbm.Compliant, dbm.NotCompliant, dbm.NoRecord, dbm.LastLoginDateUtc));
        // The whole file is compared: the header, Alpha then Bravo, and the empty element after
        // the final CRLF. The date column uses MM/dd/yyyy HH:mm:ss and is empty when the dealer
        // has no DBM evaluation.
        Assert.Equal(
            [
                "Name,Level,Zone,District,State,Last DBM Eval Date,Last DBM Eval Status",
                $"Alpha {seed.Tag},2,{seed.ZoneName},D1,WI,01/10/2020 00:00:00,Not Compliant (Cured)",
                $"Bravo {seed.Tag},2,{seed.ZoneName},D1,WI,,No Records",
                "",
            ],
            csv);
    }

    [Fact]
    public async Task DealerSyncDownForASignedInUser_SendsNewAndChangedDealersOfItsBusinessUnits()
    {
        var seed = await SeedAsync();
        var client = await server.SignInAsync();
        // Keeps only this seed's zone, because sync down also returns dealers seeded by other
        // tests.
        async Task<List<DealerListForSyncItem>> SyncAsync(object request) =>
            (await ServerFactory.ReadApiResultAsync<List<DealerListForSyncItem>>(await client.PostAsJsonAsync("api/dealers/sync/down", request)))
            .Data!.Where(d => d.SalesZoneId == seed.ZoneId).ToList();

        var first = await SyncAsync(new { });
        // A sync time one minute in the future, with Alpha already on the device. Only Bravo,
        // which the device lacks, is expected back, now with its photo because includePhotos is
        // set.
        var next = await SyncAsync(new { lastSyncDateUtc = DateTime.UtcNow.AddMinutes(1), existingDealerIds = new[] { seed.AlphaId }, includePhotos = true });

        Assert.Equal([seed.AlphaId, seed.BravoId], first.Select(d => d.DealerId)); // Charlie is Power Equipment, not the corporate account's
        // BusinessUnitIds is a comma-separated string of ids. Without includePhotos the small
        // photo is null.
        Assert.Equal(("1,2", "Compliant (1/15/25)", null), (first[0].BusinessUnitIds, first[0].DsmStatusDisplay, first[1].PhotoSmallContent));
        // Bravo has no DSM evaluation, so its DSM compliance status is No Records.
        Assert.Equal(("aGVsbG8=", EvaluationStatuses.NoRecords.Value), (Assert.Single(next, d => d.DealerId == seed.BravoId).PhotoSmallContent, next.Single().DsmComplianceStatusId));
    }
}
