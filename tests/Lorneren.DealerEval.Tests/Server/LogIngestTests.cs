/*
 * Posts two newline-separated compact JSON log events to the ingest endpoint and expects 201
 * Created; one is informational with a Page property, and the other is an error carrying an
 * exception.
 */
using System.Net;
using Xunit;

namespace Lorneren.DealerEval.Tests.Server;

public class LogIngestTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    [Fact]
    public async Task BrowserLogEventsPostedToIngestAreAccepted()
    {
        var events = """
            {"@t":"2026-01-01T10:00:00.0000000Z","@mt":"Loaded {Page}","@l":"Information","Page":"/dashboard"}
            {"@t":"2026-01-01T10:00:01.0000000Z","@mt":"Failed","@l":"Error","@x":"System.Exception: boom"}
            """;

        var response = await server.CreateClient().PostAsync("ingest", new StringContent(events));

        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
    }
}
