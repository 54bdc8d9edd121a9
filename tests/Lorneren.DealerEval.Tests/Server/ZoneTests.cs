/*
 * Checks the zone and district read endpoints against rows the test inserts itself. AddZonesAsync
 * saves two zones with their districts and returns the ids the database assigns; the tests match
 * on those ids because the shared database may already hold other zones named A or B. The district
 * search filters by zone id and refuses an unknown id with a 400 and a validation message.
 */
using System.Net;
using System.Net.Http.Json;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Xunit;

namespace Lorneren.DealerEval.Tests.Server;

public class ZoneTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    private async Task<(int ZoneA, int ZoneB)> AddZonesAsync()
    {
        var zoneA = new Zone { ZoneName = "A", Districts = [new District { DistrictName = "1" }, new District { DistrictName = "2" }] };
        var zoneB = new Zone { ZoneName = "B", Districts = [new District { DistrictName = "1" }] };
        await server.WithDatabaseAsync(db =>
        {
            db.Zones.AddRange(zoneA, zoneB);
            return db.SaveChangesAsync();
        });
        // The ids are filled in by the save, so they are read only after SaveChangesAsync
        // completes.
        return (zoneA.ZoneId, zoneB.ZoneId);
    }

    [Fact]
    public async Task ZonesAndDistrictsComeFromTheDatabase()
    {
        var (zoneA, zoneB) = await AddZonesAsync();
        var client = await server.SignInAsync();

        var zones = (await ServerFactory.ReadApiResultAsync<List<ZoneViewModel>>(await client.GetAsync("api/zones"))).Data!;
        var districts = (await ServerFactory.ReadApiResultAsync<List<DistrictViewModel>>(
            await client.PostAsJsonAsync("api/districts/search", new { zoneIds = new[] { zoneA } }))).Data!;

        Assert.Contains(zones, z => z.Id == zoneA && z.Name == "A");
        Assert.Contains(zones, z => z.Id == zoneB && z.Name == "B");
        // Zone B also has a district named 1, so getting exactly 1 and 2 here shows the search
        // kept only zone A's districts.
        Assert.Equal(["1", "2"], districts.Select(d => d.Name).Order());
        Assert.All(districts, d => Assert.Equal(zoneA, d.ZoneId));
    }

    [Fact]
    public async Task DistrictSearchForAnUnknownZoneAnswers400WithTheValidationMessage()
    {
        var client = await server.SignInAsync();

        var response = await client.PostAsJsonAsync("api/districts/search", new { zoneIds = new[] { 999 } });

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // The error body still parses as an API result, with Succeeded false and the validation
        // text among its messages.
        var result = await ServerFactory.ReadApiResultAsync<object>(response);
        Assert.False(result.Succeeded);
        Assert.Contains("Zone not found", result.Messages);
    }
}
