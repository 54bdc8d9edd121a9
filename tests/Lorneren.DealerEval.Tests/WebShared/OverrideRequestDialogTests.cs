/*
 * Opens OverrideRequestDialog through the dialog service inside a rendered MudDialogProvider and
 * checks that submitting without a reason shows the required-reason validation message. The
 * constructor registers MudBlazor services, the system clock and a plain HttpClient as services
 * the dialog can resolve, with loose JS interop.
 */
using Bunit;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;
using Xunit;

namespace Lorneren.DealerEval.Tests.WebShared;

public class OverrideRequestDialogTests : BunitContext, IAsyncLifetime
{
    public OverrideRequestDialogTests()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddMudServices();
        Services.AddSingleton(TimeProvider.System);
        Services.AddSingleton(new HttpClient());
    }

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;
    async Task IAsyncLifetime.DisposeAsync() => await DisposeAsync();

    [Fact]
    public async Task OverrideWithoutAReason_ShowsTheValidationError()
    {
        // The provider must be rendered before ShowAsync, since the dialog renders inside it.
        var provider = Render<MudDialogProvider>();
        await provider.InvokeAsync(() => Services.GetRequiredService<IDialogService>().ShowAsync<OverrideRequestDialog>("Override",
            new DialogParameters { [nameof(OverrideRequestDialog.RequestType)] = OverrideRequestType.Add }, OverrideRequestDialog.DefaultOptions));

        // Clicks Override with the reason field left empty.
        provider.FindAll("button").Single(b => b.TextContent.Trim() == "Override").Click();

        Assert.Equal("A reason for change is required", provider.Find(".validation-message").TextContent);
    }
}
