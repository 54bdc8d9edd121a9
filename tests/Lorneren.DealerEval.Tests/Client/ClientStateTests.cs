/*
 * Tests the client's Fluxor state against an HTTP handler that returns fixed JSON for each request
 * path and records every request it gets. Each test builds the store from the same registrations
 * the client uses, with the HttpClient pointed at the fake handler. xUnit's IAsyncLifetime
 * initializes the store before the test body runs, so dispatched actions reach the reducers and
 * effects. One test waits for the remote-data effect to finish, then checks both loaded lists and
 * the exact calls made. The other checks that the dispatched business unit and report filters stay
 * in state.
 */
using System.Net;
using Bunit;
using Fluxor;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Models;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Lorneren.DealerEval.Tests.Client;

/// <summary>Answers the client's API calls with fixed JSON, and records them.</summary>
internal sealed class FakeApi(Func<HttpRequestMessage, (HttpStatusCode Status, string Json)> answer) : HttpMessageHandler
{
    /// <summary>
    /// Each entry is the method and the path, such as "GET /api/zones", added in request order so a
    /// test can compare the whole sequence.
    /// </summary>
    public List<string> Calls { get; } = [];

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Calls.Add($"{request.Method} {request.RequestUri!.AbsolutePath}");
        // The callback picks the status and the body from the request, and the body is sent as
        // UTF-8 JSON whatever the status.
        var (status, json) = answer(request);
        return Task.FromResult(new HttpResponseMessage(status)
        {
            Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json")
        });
    }
}

// The Fluxor store as Program.cs sets it up: the features, reducers and effects found in the client assembly.
public class ClientStateTests : BunitContext, IAsyncLifetime
{
    /// <summary>
    /// Any path other than these two gets 404 with "{}", and it is still recorded in Calls.
    /// </summary>
    private readonly FakeApi _api = new(request => request.RequestUri!.AbsolutePath switch
    {
        "/api/zones" => (HttpStatusCode.OK, """{"succeeded":true,"data":[{"id":1,"name":"1"},{"id":2,"name":"2"}]}"""),
        "/api/districts/search" => (HttpStatusCode.OK, """{"succeeded":true,"data":[{"id":7,"zoneId":2,"zoneName":"2","name":"B"}]}"""),
        _ => (HttpStatusCode.NotFound, "{}")
    });

    public ClientStateTests()
    {
        // The singleton HttpClient sends through _api, and the base address turns the relative API
        // paths into absolute ones.
        Services.AddSingleton(new HttpClient(_api) { BaseAddress = new Uri("http://localhost/") });
        Services.AddLornerenDealerEvalWebCorporateClient();
        Services.AddFluxor(options => options.ScanAssemblies(typeof(Lorneren.DealerEval.Web.Corporate.Client.Program).Assembly));
    }

    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets a freshly initialized store
    /// with its own features and effects.
    /// </summary>
    async Task IAsyncLifetime.InitializeAsync() => await Services.GetRequiredService<IStore>().InitializeAsync();
    async Task IAsyncLifetime.DisposeAsync() => await DisposeAsync();

    private IDispatcher Dispatcher => Services.GetRequiredService<IDispatcher>();
    /// <summary>
    /// Value reads the store's current state, so the asserts see the changes made by each Dispatch.
    /// </summary>
    private IState<AppState> App => Services.GetRequiredService<IState<AppState>>();

    [Fact]
    public async Task InitializeRemoteData_LoadsZonesAndDistrictsOnce()
    {
        Assert.False(App.Value.RemoteDataIsInitialized);

        Dispatcher.Dispatch(new AppStateActions.InitializeRemoteData());
        // Polls at most 100 times, 20 ms apart, which is about two seconds, because the loading
        // effect finishes after Dispatch returns.
        for (var i = 0; i < 100 && !App.Value.RemoteDataIsInitialized; i++)
        {
            await Task.Delay(20);
        }

        Assert.True(App.Value.RemoteDataIsInitialized);
        Assert.Equal(["1", "2"], App.Value.AllZones.Select(z => z.Name));
        Assert.Equal(7, Assert.Single(App.Value.AllDistricts).Id);
        // The whole list is compared, so a repeated fetch or a different order fails the test.
        Assert.Equal(["GET /api/zones", "POST /api/districts/search"], _api.Calls);
    }

    [Fact]
    public void BusinessUnitAndCustomReportFilters_AreKeptForAllPages()
    {
        // Powersports is the business unit before any dispatch.
        Assert.Equal(BusinessUnits.Powersports, App.Value.BusinessUnit);
        var filters = new CustomReportFilters { SelectedDealerIds = [3], IncludeQuestionsAndAnswers = true };

        Dispatcher.Dispatch(new AppStateActions.SetBusinessUnit(BusinessUnits.Marine));
        Dispatcher.Dispatch(new CustomReportStateActions.SetFilters(filters));

        Assert.Equal(BusinessUnits.Marine, App.Value.BusinessUnit);
        // Assert.Same checks the reference: the state holds the very filter object that was
        // dispatched.
        Assert.Same(filters, Services.GetRequiredService<IState<CustomReportState>>().Value.Filters);
    }
}
