/*
 * Renders an authorized dealer-upload page: a header with a button that downloads a CSV template,
 * then a body with an error list, an optional success notice and a file upload component. The
 * upload component drives the page through three callbacks. Choosing or clearing files hides the
 * success notice. Finishing an upload hands the multipart content to the dealer service. The
 * result of that call sets the two fields `_errors` and `_showSuccessMessage`, which the render
 * tree reads on its next render to decide what to show.
 */
using Lorneren.DealerEval.Web.Corporate.Client.Services;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Fluxor;
using MudBlazor;

using System.Net.Http.Json;

using ApiResult = Lorneren.DealerEval.Application.Common.Models.ApiResult;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Dealers;

/// <summary>
/// Only authenticated users reach this page. It is served at /dealers/upload inside the main
/// layout.
/// </summary>
[Authorize]
[Route("/dealers/upload")]
[Layout(typeof(MainLayout))]
public class Upload : ComponentBase
{
    /// <summary>
    /// Holds the API's messages from the last failed upload and feeds the ErrorList. It is null
    /// before any upload and is reset to null when a new upload starts.
    /// </summary>
    private IEnumerable<string> _errors;
    /// <summary>
    /// Controls whether the success alert renders. It turns true only after a successful upload,
    /// and any later file change, clear or new upload turns it off again.
    /// </summary>
    private bool _showSuccessMessage;
    
    [Inject] public IDealerService DealerService { get; set; }
    [Inject] private TimeProvider TimeProvider { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private AuthenticationStateProvider AuthState { get; set; }

    /// <summary>
    /// Picking a different file hides the old success notice but leaves `_errors` as they were, so
    /// errors stay on screen until the next upload attempt.
    /// </summary>
    private async Task OnFilesChanged(IBrowserFile arg) => _showSuccessMessage = false;

    /// <summary>
    /// Runs when the upload component has built the form content. The outcome goes to the page
    /// fields and to snackbars rather than being returned.
    /// </summary>
    private async Task OnFilesUploaded(MultipartFormDataContent content)
    {
        // Both fields are reset before the await. Because the event callback re-renders once the
        // handler yields, the previous outcome disappears while the new upload is still running.
        _showSuccessMessage = false;
        _errors = null;

        // Upload the files.
        ApiResult apiResult = await DealerService.UploadDealersAsync(content);
        // A failure has two outcomes. Messages of ["Row 3 invalid"] go into the ErrorList. A null
        // or empty Messages falls to the generic snackbar, because `?.Any() == true` is false in
        // both cases.
        if (!apiResult.Succeeded)
        {
            // The API provided error messages.
            if (apiResult.Messages?.Any() == true)
            {
                _errors = apiResult.Messages;
            }
            // Display a generic error message.
            else
            {
                Snackbar.Add("An error occurred while uploading the file. Please contact support.", Severity.Error);
            }

            // Returning here keeps `_showSuccessMessage` false after any failure.
            return;
        }

        _showSuccessMessage = true;
        Snackbar.Add("The dealer data was uploaded successfully!", Severity.Success);
    }

    private Task OnFilesCleared()
    {
        _showSuccessMessage = false;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Hand-written render tree. Each sequence number is a fixed literal so Blazor's diff can match
    /// nodes between renders, so keep them constant and increasing when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "Upload Dealers | ");
            titleBuilder.AddContent(3, "Lorneren Dealer Evaluation");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\r\n\r\n");

        // Header with the page title and the template download.
        builder.OpenComponent<MudPaper>(5);
        builder.AddComponentParameter(6, "Elevation", 0);
        builder.AddComponentParameter(7, "Square", true);
        builder.AddComponentParameter(8, "Class", "p-4 paper-border-bottom");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenElement(10, "div");
            headerBuilder.AddAttribute(11, "class", "d-flex align-items-center justify-content-between");
            headerBuilder.OpenElement(12, "div");
            headerBuilder.OpenComponent<AppPageTitle>(13);
            headerBuilder.AddComponentParameter(14, "Title", "Upload Dealers");
            headerBuilder.AddComponentParameter(15, "Description", "Import an updated CSV file for up-to-date dealer data.");
            headerBuilder.CloseComponent();
            headerBuilder.CloseElement();
            headerBuilder.AddMarkupContent(16, "\r\n        ");
            headerBuilder.OpenElement(17, "div");
            headerBuilder.OpenComponent<MudButton>(18);
            headerBuilder.AddComponentParameter(19, "Variant", Variant.Filled);
            headerBuilder.AddComponentParameter(20, "Color", Color.Secondary);
            // Target "_top" gives the anchor a target, so Blazor's router does not intercept it.
            // The browser then requests the template route directly.
            headerBuilder.AddComponentParameter(21, "Href", ApiRoutes.Dealers.Template);
            headerBuilder.AddComponentParameter(22, "Target", "_top");
            headerBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddMarkupContent(24, "\r\n                Download Template\r\n            ");
            }));
            headerBuilder.CloseComponent();
            headerBuilder.CloseElement();
            headerBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(25, "\r\n\r\n");

        // Body with errors, success notice and the file upload.
        builder.OpenComponent<MudPaper>(26);
        builder.AddComponentParameter(27, "Elevation", 0);
        builder.AddComponentParameter(28, "Square", true);
        builder.AddComponentParameter(29, "Class", "mt-1 p-4 paper-body");
        builder.AddAttribute(30, "ChildContent", (RenderFragment)(bodyBuilder =>
        {
            bodyBuilder.OpenComponent<MudPaper>(31);
            bodyBuilder.AddComponentParameter(32, "Class", "p-0");
            bodyBuilder.AddComponentParameter(33, "Elevation", 0);
            bodyBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(errorBuilder =>
            {
                errorBuilder.OpenComponent<ErrorList>(35);
                errorBuilder.AddComponentParameter(36, "Errors", _errors);
                errorBuilder.CloseComponent();
            }));
            bodyBuilder.CloseComponent();

            // The alert sits at its own fixed sequence numbers. Showing or hiding it therefore
            // does not make the diff treat the following FileUpload as a new component.
            if (_showSuccessMessage)
            {
                bodyBuilder.OpenComponent<MudAlert>(37);
                bodyBuilder.AddComponentParameter(38, "NoIcon", true);
                bodyBuilder.AddComponentParameter(39, "Severity", Severity.Success);
                bodyBuilder.AddComponentParameter(40, "Class", "mb-2");
                bodyBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.AddMarkupContent(42, "<div style=\"font-size: .9rem;\">\r\n                The file has been uploaded successfully and will be processed in the background. Please allow up to 5 minutes for this to complete.\r\n                If the data is not updated after 5 minutes, please contact support for assistance.\r\n            </div>");
                }));
                bodyBuilder.CloseComponent();
            }

            // EventCallback.Factory binds each handler to this component, so the page re-renders
            // after each callback completes.
            bodyBuilder.OpenComponent<FileUpload>(43);
            bodyBuilder.AddComponentParameter(44, "OnFilesCleared", EventCallback.Factory.Create(this, new Func<Task>(OnFilesCleared)));
            bodyBuilder.AddComponentParameter(45, "OnFilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, new Func<IBrowserFile, Task>(OnFilesChanged)));
            bodyBuilder.AddComponentParameter(46, "OnFilesUploaded", EventCallback.Factory.Create<MultipartFormDataContent>(this, new Func<MultipartFormDataContent, Task>(OnFilesUploaded)));
            bodyBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
