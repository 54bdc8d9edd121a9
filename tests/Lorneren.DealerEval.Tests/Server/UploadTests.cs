/*
 * Drives the upload endpoints end to end through a client signed in via the shared ServerFactory
 * fixture, then checks the result in the search API or the database. Processing finishes after the
 * HTTP call returns, so each test polls with ServerFactory.WaitForAsync until a condition holds
 * instead of asserting at once. The database is shared across the class, so rows are tagged with a
 * random eight-character suffix or read back by their own ids to keep other tests' data from
 * matching. CsvUpload builds the multipart body and AccountsAsync reads accounts back with their
 * related rows.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Lorneren.DealerEval.Tests.Server;

/// <summary>Uploads (dealer CSV, user CSV, dealer photo): upload → Azurite blob / staging rows → queue → processing.
/// Azurite must listen on 127.0.0.1:10000 (.ci/run starts it; locally tools/azurite.sh).</summary>
public class UploadTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// Joins the lines with CRLF and sends them as one multipart part named Upload under the given
    /// file name; the content is always text/csv, and only the file name differs between callers
    /// here.
    /// </summary>
    internal static MultipartFormDataContent CsvUpload(string fileName, params string[] lines) =>
        new() { { new StringContent(string.Join("\r\n", lines), Encoding.UTF8, "text/csv"), "Upload", fileName } };

    /// <summary>
    /// Loads zone, district, roles and business units with each account so assertions need no
    /// further queries, and orders by email so callers can index the result; emails with no account
    /// yet are simply absent, which is why callers wait on the count.
    /// </summary>
    private Task<List<UserAccount>> AccountsAsync(params string[] emails) =>
        server.WithDatabaseAsync(db => db.UserAccounts
            .Include(u => u.Zone).Include(u => u.District).Include(u => u.UserAccountRoles).Include(u => u.UserAccountBusinessUnits)
            .Where(u => emails.Contains(u.EmailAddress)).OrderBy(u => u.EmailAddress).ToListAsync());

    [Fact]
    public async Task DealerCsvUploadEndsWithBothDealersInTheSearch()
    {
        // The first eight hex characters of a fresh GUID make dealer numbers and names unique to
        // this run, and the search below uses the same tag so only these two rows can match.
        var tag = Guid.NewGuid().ToString("N")[..8];
        var client = await server.SignInAsync();

        var response = await client.PostAsync("api/dealers/upload", CsvUpload("dealers.csv",
            "Dealer No,DBA Name,Dealer Level,Sales Z/D,DBM Z/D,Business Unit,Address,City,State,Zip,Phone Number,Principal Name,Email Address,URL",
            $"1{tag},Alpha {tag},2,A1,B2,Powersports,1 Main St,Madison,WI,53703,555-0100,Ann Alpha,ann@alpha.example,https://alpha.example",
            $"2{tag},Bravo {tag},1,A2,B2,\"Powersports, Marine\",2 Main St,Madison,WI,53703,555-0101,Bob Bravo,bob@bravo.example,"));
        // Polls the search until exactly two dealers come back, since the upload only stages the
        // rows and they appear once processing has run.
        var found = await ServerFactory.WaitForAsync(async () => (await ServerFactory.ReadApiResultAsync<PagedResult<DealerViewModel>>(
                await client.PostAsJsonAsync("api/dealers/search", new { searchCriteria = tag, orderBy = "dealer ascending" }))).Data!,
            page => page.Items.Count() == 2);

        Assert.Equal(HttpStatusCode.OK, response.EnsureSuccessStatusCode().StatusCode);
        // A Z/D value such as A1 splits into zone letter A and district number 1, so Alpha's A1
        // and B2 give sales zone A, district 1 and DBM zone B, district 2.
        Assert.Equal([("Alpha " + tag, "A", "1", "B", "2"), ("Bravo " + tag, "A", "2", "B", "2")],
            found.Items.Select(d => (d.DealerName, d.SalesZoneName, d.SalesDistrictName, d.DbmZoneName, d.DbmDistrictName)));
        // The quoted field keeps its comma inside one CSV column and becomes two business units,
        // in that order, on Bravo, which is last under ascending order.
        Assert.Equal([BusinessUnits.Powersports, BusinessUnits.Marine], found.Items.Last().BusinessUnits);
    }

    [Theory]
    [InlineData("api/dealers/upload")]
    [InlineData("api/user/upload")]
    public async Task AFileThatIsNotCsvIsRefusedWithItsMessage(string route)
    {
        var client = await server.SignInAsync();

        // Plain text under a .xlsx name; both routes must answer 400 with the same single message.
        var response = await client.PostAsync(route, CsvUpload("dealers.xlsx", "not a csv"));

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal(["The uploaded file was not in the expected format."], (await ServerFactory.ReadApiResultAsync<object>(response)).Messages);
    }

    [Fact]
    public async Task UserCsvCreatesTheAccountsAndASecondUploadUpdatesOne()
    {
        var tag = Guid.NewGuid().ToString("N")[..8];
        string[] emails = [$"dana.{tag}@lorneren.example", $"bert.{tag}@lorneren.example"];
        var client = await server.SignInAsync();
        const string header = "First Name,Last Name,Email,Zone/District,Zone,Type,Business Unit";

        (await client.PostAsync("api/user/upload", CsvUpload("users.csv", header,
            $"Dana,Sales,{emails[0]},C3,C,Sales,Powersports",
            $"Bert,Manager,{emails[1]},,D,DBM,\"Powersports, Marine\""))).EnsureSuccessStatusCode();
        // AccountsAsync orders by email, so created[0] is Bert and created[1] is Dana.
        var created = await ServerFactory.WaitForAsync(() => AccountsAsync(emails), a => a.Count == 2);
        (await client.PostAsync("api/user/upload", CsvUpload("users.csv", header,
            $"Dana,Zone,{emails[0]},,C,Sales,Marine"))).EnsureSuccessStatusCode();
        // Waiting on the new last name shows the second upload has been processed, not just
        // accepted.
        var updated = await ServerFactory.WaitForAsync(() => AccountsAsync(emails[0]), a => a.Single().LastName == "Zone");

        // Dana's C3 with type Sales becomes DistrictDSM in zone C, district 3, with business unit
        // 1 for Powersports; Bert, with a blank Zone/District, zone D and type DBM, becomes DBM
        // with no district and units 1 and 2.
        Assert.Equal([("Bert", Roles.DBM.Value, "D", null, "1,2"), ("Dana", Roles.DistrictDSM.Value, "C", "3", "1")],
            created.Select(u => (u.FirstName, u.UserAccountRoles.Single().RoleId, u.Zone?.ZoneName, u.District?.DistrictName,
                string.Join(",", u.UserAccountBusinessUnits.Select(b => b.BusinessUnitId).Order()))));
        Assert.All(created, u => Assert.StartsWith("auth0|", u.Auth0Id));
        var dana = Assert.Single(updated);
        // The same UserAccountId proves the upload updated Dana's row rather than adding one; a
        // blank Zone/District with zone C now makes her ZoneDSM with no district, and her business
        // units are replaced by Marine alone.
        Assert.Equal((created[1].UserAccountId, Roles.ZoneDSM.Value, "C", (int?)null, BusinessUnits.Marine.Value),
            (dana.UserAccountId, dana.UserAccountRoles.Single().RoleId, dana.Zone?.ZoneName, dana.DistrictId, dana.UserAccountBusinessUnits.Single().BusinessUnitId));
    }

    [Fact]
    public async Task AnUploadedDealerPhotoBecomesTheDealersPhotoUrlAndItsBlobHoldsTheBytes()
    {
        // Seeded straight into the database with an empty PhotoLargeUrl, so the wait below can
        // tell when processing has filled it.
        var dealer = new Dealer
        {
            DealerNumber = "P1", DealerName = "Photo Dealer", Address = "", City = "", State = "WI", PostalCode = "", PhotoLargeUrl = "",
            SalesDistrict = new District { DistrictName = "9", Zone = new Zone { ZoneName = "P" } },
        };
        // Both district references point at one object, so a single zone and district are inserted
        // for the dealer.
        dealer.DbmDistrict = dealer.SalesDistrict;
        await server.WithDatabaseAsync(db => { db.Dealers.Add(dealer); return db.SaveChangesAsync(); });
        byte[] large = [1, 2, 3, 4], small = [5, 6];
        var client = await server.SignInAsync();

        // Each photo travels base64-encoded with its own id, content type, file name and byte
        // size, inside an array of requests.
        var response = await client.PostAsJsonAsync("api/dealers/images/sync/up", new[]
        {
            new DealerImageUploadRequest
            {
                DealerId = dealer.DealerId,
                PhotoLargeId = Guid.NewGuid(), PhotoLargeContent = Convert.ToBase64String(large), PhotoLargeContentType = "image/png",
                PhotoLargeFileName = "large.png", PhotoLargeSize = large.Length,
                PhotoSmallId = Guid.NewGuid(), PhotoSmallContent = Convert.ToBase64String(small), PhotoSmallContentType = "image/png",
                PhotoSmallFileName = "small.png", PhotoSmallSize = small.Length,
            },
        });
        var stored = await ServerFactory.WaitForAsync(
            () => server.WithDatabaseAsync(db => db.Dealers.SingleAsync(d => d.DealerId == dealer.DealerId)), d => d.PhotoLargeUrl != "");
        // Counted only after the photo has been applied, when the staging rows for image uploads
        // are expected to be gone.
        var staged = await server.WithDatabaseAsync(db => db.DealerImageUploads.CountAsync());

        response.EnsureSuccessStatusCode();
        using var browser = new HttpClient();  // the page loads the photo straight from Azurite, without credentials
        Assert.Equal(large, await browser.GetByteArrayAsync(stored.PhotoLargeUrl));
        Assert.Equal(small, await browser.GetByteArrayAsync(stored.PhotoSmallUrl));
        // The small photo's base64 text is also kept on the dealer row, and zero staged upload
        // rows remain.
        Assert.Equal((Convert.ToBase64String(small), 0), (stored.PhotoSmallContent, staged));
    }

    [Theory]
    [InlineData("api/dealers/template", "Dealer No,DBA Name,Dealer Level,Sales Z/D,DBM Z/D,Business Unit,Address,City,State,Zip,Phone Number,Principal Name,Email Address,URL")]
    [InlineData("api/user/template", "First Name,Last Name,Email,Zone/District,Zone,Type,Business Unit")]
    public async Task TheTemplateIsACsvWithTheUploadHeader(string route, string header)
    {
        var client = await server.SignInAsync();

        var response = await client.GetAsync(route);
        // The endpoint answers with a redirect, and the test follows the Location header itself to
        // fetch the file.
        var template = await client.GetStringAsync(response.Headers.Location);

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        // TrimEnd drops the trailing line break so only the header line is compared.
        Assert.Equal(header, template.TrimEnd());
    }
}
