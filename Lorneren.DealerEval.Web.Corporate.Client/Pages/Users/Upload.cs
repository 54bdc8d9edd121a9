/*
 * Blazor page where an authenticated user downloads a template and uploads a user file. The
 * FileUpload child component raises three callbacks on this page. OnFilesUploaded sends the
 * multipart body to UserService.UploadUsersAsync and records the outcome in _errors or
 * _showSuccessMessage. BuildRenderTree reads those two fields on the next render to fill the
 * ErrorList and to decide whether the success alert appears. Selecting or clearing files only
 * hides the alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Fluxor;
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
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Users
{
    /// <summary>
    /// The Authorize attribute marks the routed page as requiring an authenticated user, and
    /// MainLayout supplies the surrounding shell.
    /// </summary>
    [Authorize]
    [Route("/users/upload")]
    [Layout(typeof(MainLayout))]
    public class Upload : ComponentBase
    {
        [Inject]
        public IUserService UserService { get; set; } = null!;

        [Inject] private TimeProvider TimeProvider { get; set; } = null!;
        [Inject] private NavigationManager NavigationManager { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
        [Inject] private IDispatcher Dispatcher { get; set; } = null!;
        [Inject] private IDialogService DialogService { get; set; } = null!;
        [Inject] private HttpClient HttpClient { get; set; } = null!;
        [Inject] private AuthenticationStateProvider AuthState { get; set; } = null!;

        /// <summary>
        /// Messages from the most recent failed upload. The field is set back to null at the start
        /// of every upload, so messages from an earlier attempt never sit beside a new result.
        /// </summary>
        private IEnumerable<string>? _errors;
        /// <summary>
        /// True only after the latest upload succeeded. Choosing a file, clearing files or starting
        /// a new upload sets it back to false, so the alert can only describe the file that was
        /// just sent.
        /// </summary>
        private bool _showSuccessMessage;

        /// <summary>
        /// Picking a different file hides a previous success alert. Any _errors stay visible until
        /// the next upload replaces them.
        /// </summary>
        private async Task OnFilesChanged(IBrowserFile arg)
        {
            _showSuccessMessage = false;
        }

        /// <summary>
        /// Both fields are reset before the await, so the render that follows shows only this
        /// attempt's outcome and never a mix of old and new state.
        /// </summary>
        private async Task OnFilesUploaded(MultipartFormDataContent content)
        {
            _showSuccessMessage = false;
            _errors = null;

            var result = await UserService.UploadUsersAsync(content);

            // A failure that carries messages is listed in the ErrorList. A failure with a null or
            // empty message list falls back to a generic snackbar, so every failure shows the user
            // something.
            if (!result.Succeeded)
            {
                if (result.Messages is not null && result.Messages.Any())
                {
                    _errors = result.Messages;
                }
                else
                {
                    Snackbar.Add("An error occurred while uploading the file. Please contact support.", Severity.Error);
                }

                // Returning here keeps _showSuccessMessage false after any failure.
                return;
            }

            _showSuccessMessage = true;
            Snackbar.Add("The user data was uploaded successfully!", Severity.Success);
        }

        /// <summary>
        /// Nothing here is awaited, so the handler returns a completed task to satisfy the
        /// Task-returning callback shape.
        /// </summary>
        private Task OnFilesCleared()
        {
            _showSuccessMessage = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Hand-built render tree. Each sequence number must stay fixed for its call site so
        /// Blazor's diff can match frames between renders. New frames need new unique numbers, not
        /// a renumbering of existing ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // The two text pieces are joined to form the browser tab title.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(2, "Upload Users | ");
                title.AddContent(3, "Lorneren Dealer Evaluation");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\r\n\r\n");

            builder.OpenComponent<MudPaper>(5);
            builder.AddAttribute(6, "Elevation", 0);
            builder.AddAttribute(7, "Square", true);
            builder.AddAttribute(8, "Class", "p-4 paper-border-bottom");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(10, "div");
                header.AddAttribute(11, "class", "d-flex align-items-center justify-content-between");

                header.OpenElement(12, "div");
                header.OpenComponent<Lorneren.DealerEval.Web.Shared.Components.AppPageTitle>(13);
                header.AddAttribute(14, "Title", "Upload Users");
                header.AddAttribute(15, "Description", "Import an updated CSV file for up-to-date user data.");
                header.CloseComponent();
                header.CloseElement();

                header.AddMarkupContent(16, "\r\n        ");

                header.OpenElement(17, "div");
                header.OpenComponent<MudButton>(18);
                header.AddAttribute(19, "Variant", Variant.Filled);
                header.AddAttribute(20, "Color", Color.Secondary);
                // Href turns the MudButton into a link. Target _top keeps Blazor's link
                // interception from handling it, so the browser requests the template route
                // directly.
                header.AddAttribute(21, "Href", ApiRoutes.Users.Template);
                header.AddAttribute(22, "Target", "_top");
                header.AddAttribute(23, "ChildContent", (RenderFragment)(button =>
                    button.AddMarkupContent(24, "\r\n                Download Template\r\n            ")));
                header.CloseComponent();
                header.CloseElement();

                header.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(25, "\r\n\r\n");

            builder.OpenComponent<MudPaper>(26);
            builder.AddAttribute(27, "Elevation", 0);
            builder.AddAttribute(28, "Square", true);
            builder.AddAttribute(29, "Class", "mt-1 p-4 paper-body");
            builder.AddAttribute(30, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<MudPaper>(31);
                body.AddAttribute(32, "Class", "p-0");
                body.AddAttribute(33, "Elevation", 0);
                body.AddAttribute(34, "ChildContent", (RenderFragment)(errorPanel =>
                {
                    // The ErrorList is always rendered and receives _errors, which is null unless
                    // the last upload failed and returned messages.
                    errorPanel.OpenComponent<ErrorList>(35);
                    errorPanel.AddAttribute(36, "Errors", _errors);
                    errorPanel.CloseComponent();
                }));
                body.CloseComponent();

                // The alert frames exist only while the flag is true. Their sequence numbers stay
                // fixed either way, so the diff treats the block as content that is added or
                // removed.
                if (_showSuccessMessage)
                {
                    body.OpenComponent<MudAlert>(37);
                    body.AddAttribute(38, "NoIcon", true);
                    body.AddAttribute(39, "Severity", Severity.Success);
                    body.AddAttribute(40, "Class", "mb-2");
                    body.AddAttribute(41, "ChildContent", (RenderFragment)(alert =>
                        alert.AddMarkupContent(42,
                            "<div style=\"font-size: .9rem;\">\r\n" +
                            "                The file has been uploaded successfully and will be processed in the background. Please allow up to 5 minutes for this to complete.\r\n" +
                            "                If the data is not updated after 5 minutes, please contact support for assistance.\r\n" +
                            "            </div>")));
                    body.CloseComponent();
                }

                // Creating each EventCallback with this page as the receiver makes the page
                // re-render after every handler finishes. That re-render is how changes to the two
                // fields reach the screen.
                body.OpenComponent<FileUpload>(43);
                body.AddAttribute(44, "OnFilesCleared", EventCallback.Factory.Create(this, OnFilesCleared));
                body.AddAttribute(45, "OnFilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, OnFilesChanged));
                body.AddAttribute(46, "OnFilesUploaded", EventCallback.Factory.Create<MultipartFormDataContent>(this, OnFilesUploaded));
                body.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
