/*
 * Renders a CSV drag-and-drop picker with Clear and Upload Data buttons, and hands the chosen file
 * to the parent as multipart form content. The captured MudFileUpload reports a picked file to
 * OnFilesChangedInternal. That handler stores the file in _files and its name in _fileNames, and
 * both fields drive the drop-zone contents and IsUploadDisabled. Uploading wraps each stored file
 * in a MultipartFormDataContent, awaits OnFilesUploaded, then runs ClearFilesAsync.
 * ClearFilesAsync resets the input, the JavaScript-side file inputs and all local state, and only
 * then raises OnFilesCleared. Drag enter, leave and end events toggle an extra CSS class on the
 * drop zone.
 */
using System.Net.Http.Headers;
using Fluxor;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;


/// <summary>
/// Component to upload data from a CSV file.
/// </summary>
public class FileUpload : ComponentBase
{
    /// <summary>
    /// Names shown in the drop zone; when empty, the zone shows the icon and prompt instead of a
    /// list. It is reset to an empty list rather than null, so the Any() calls in rendering and
    /// IsUploadDisabled stay valid.
    /// </summary>
    private IEnumerable<string> _fileNames = new List<string>();
    /// <summary>
    /// Drop-zone CSS class; while a drag is over the input it becomes "drag-drop-zone z-10
    /// drag-enter".
    /// </summary>
    private string _dragClass = DefaultDragClass;
    private const string DefaultDragClass = "drag-drop-zone z-10";
    private string _dragEnterStyle;
    /// <summary>
    /// Files waiting for upload; null until a file is picked and again after clearing, and
    /// OnFilesChangedInternal stores at most one.
    /// </summary>
    private IList<IBrowserFile> _files;
    /// <summary>
    /// Assigned by the reference capture during rendering, so it is only set after the first
    /// render; ClearFilesAsync depends on it.
    /// </summary>
    private MudFileUpload<IBrowserFile> _fileUpload;

    private const string UploadCloudIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.35 10.04C18.67 6.59 15.64 4 12 4 9.11 4 6.6 5.64 5.35 8.04 2.34 8.36 0 10.91 0 14c0 3.31 2.69 6 6 6h13c2.76 0 5-2.24 5-5 0-2.64-2.05-4.78-4.65-4.96zM14 13v4h-4v-4H7l5-5 5 5h-3z\"/>";
    private const string UploadIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>";

    [Inject]
    private TimeProvider TimeProvider { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject]
    private AuthenticationStateProvider AuthState { get; set; }

    /// <summary>
    /// Gets or sets callback to clear upload data.
    /// </summary>
    [Parameter]
    public EventCallback OnFilesCleared { get; set; }

    /// <summary>
    /// Gets or sets callback function to update state when files are changed.
    /// </summary>
    [Parameter]
    public EventCallback<IBrowserFile> OnFilesChanged { get; set; }

    /// <summary>
    /// Gets or sets callback function to provide data when files are uploaded.
    /// </summary>
    [Parameter]
    public EventCallback<MultipartFormDataContent> OnFilesUploaded { get; set; }

    /// <summary>
    /// True from the start of an upload until ClearFilesAsync runs, and while true IsUploadDisabled
    /// disables both buttons.
    /// </summary>
    private bool _saving { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The activator is rebuilt on each render, so the drop zone reflects the current
        // _dragClass and _fileNames.
        RenderFragment activatorContent = templateBuilder => RenderButtonTemplate(templateBuilder);

        // Sequence numbers are fixed per source position so Blazor's diffing can match frames
        // between renders; RenderButtonTemplate uses 11 to 46 and the reference capture uses 47,
        // so new frames need numbers not yet taken.
        builder.OpenComponent<MudFileUpload<IBrowserFile>>(0);
        builder.AddComponentParameter(1, "Class", "file-upload");
        // Created with this as receiver, so this component re-renders after the handler finishes.
        builder.AddComponentParameter(2, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, OnFilesChangedInternal));
        builder.AddComponentParameter(3, "Hidden", false);
        builder.AddComponentParameter(4, "Accept", ".csv");
        builder.AddComponentParameter(5, "InputClass", "drag-drop-input z-20");
        // Opacity 0 keeps the native input invisible while it still receives the drops and drag
        // events handled below.
        builder.AddComponentParameter(6, "InputStyle", "opacity:0");
        builder.AddComponentParameter(7, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, SetDragClass));
        builder.AddComponentParameter(8, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, ClearDragClass));
        // Both dragleave and dragend restore the default class, so the highlight goes away whether
        // the drag leaves or is cancelled.
        builder.AddComponentParameter(9, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, ClearDragClass));
        builder.AddAttribute(10, "ActivatorContent", activatorContent);
        builder.AddComponentReferenceCapture(47, value => _fileUpload = (MudFileUpload<IBrowserFile>)value);
        builder.CloseComponent();

        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "d-flex justify-content-center p-3");

        builder.OpenComponent<MudButton>(51);
        builder.AddComponentParameter(52, "Variant", Variant.Outlined);
        builder.AddComponentParameter(53, "Color", Color.Primary);
        builder.AddComponentParameter(54, "Size", Size.Large);
        // Clear shares the upload button's disabled rule, so it is inactive when no file is
        // selected or an upload is running.
        builder.AddComponentParameter(55, "Disabled", IsUploadDisabled);
        builder.AddComponentParameter(56, "Style", "background-color: #fff;");
        builder.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilesAsync));
        builder.AddAttribute(58, "ChildContent", (RenderFragment)(clearBuilder => clearBuilder.AddMarkupContent(59, "\r\n                Clear\r\n            ")));
        builder.CloseComponent();

        builder.OpenComponent<ProgressButton>(61);
        builder.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UploadFilesAsync));
        builder.AddComponentParameter(63, "Text", "Upload Data");
        builder.AddComponentParameter(64, "InProgressText", "Uploading...");
        builder.AddComponentParameter(65, "Class", "ml-2");
        builder.AddComponentParameter(66, "Disabled", IsUploadDisabled);
        builder.AddComponentParameter(67, "DisableElevation", true);
        builder.AddComponentParameter(68, "Variant", Variant.Filled);
        builder.AddComponentParameter(69, "StartIcon", UploadIcon);
        builder.AddComponentParameter(70, "Color", Color.Primary);
        builder.AddComponentParameter(71, "Size", Size.Large);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderButtonTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", _dragClass);

        // With no names the zone shows the cloud icon and the prompt; otherwise it lists the
        // selected file names.
        if (!_fileNames.Any())
        {
            builder.OpenComponent<MudGrid>(13);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(15);
                gridBuilder.AddComponentParameter(16, "xs", 12);
                gridBuilder.AddComponentParameter(17, "Class", "d-flex justify-content-center");
                gridBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(iconBuilder =>
                {
                    iconBuilder.OpenComponent<MudIcon>(19);
                    iconBuilder.AddComponentParameter(20, "Icon", UploadCloudIcon);
                    iconBuilder.AddComponentParameter(21, "Size", Size.Large);
                    iconBuilder.AddComponentParameter(22, "Style", "font-size: 8em");
                    iconBuilder.AddComponentParameter(23, "Color", Color.Primary);
                    iconBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<MudItem>(25);
                gridBuilder.AddComponentParameter(26, "xs", 12);
                gridBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(28, "div");
                    itemBuilder.AddAttribute(29, "class", "d-flex align-items-center justify-content-center action-text mb-4");
                    itemBuilder.OpenComponent<MudButton>(30);
                    itemBuilder.AddComponentParameter(31, "HtmlTag", "label");
                    itemBuilder.AddComponentParameter(32, "Variant", Variant.Outlined);
                    itemBuilder.AddComponentParameter(33, "Style", "");
                    itemBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddMarkupContent(36, "\r\n                                Choose a file or drag it here.\r\n                            ")));
                    itemBuilder.CloseComponent();
                    itemBuilder.CloseElement();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudList<string>>(37);
            builder.AddComponentParameter(38, "Style", "padding:2em;width:100%;");
            builder.AddComponentParameter(39, "Dense", true);
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(listBuilder =>
            {
                foreach (var file in _fileNames)
                {
                    listBuilder.OpenComponent<MudListItem<string>>(41);
                    listBuilder.AddComponentParameter(42, "Class", "text-center");
                    listBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenElement(44, "div");
                        itemBuilder.AddAttribute(45, "class", "file-list-item");
                        itemBuilder.AddContent(46, file);
                        itemBuilder.CloseElement();
                    }));
                    // Keys each list item by file name so diffing matches items by name rather
                    // than by position.
                    listBuilder.SetKey(file);
                    listBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private void SetDragClass()
    {
        _dragClass = $"{DefaultDragClass} drag-enter";
    }

    private void ClearDragClass()
    {
        _dragClass = DefaultDragClass;
    }

    /// <summary>
    /// Disabled while saving, when _files is null or empty, or when no names exist. Example: after
    /// a pick, _saving is false and both collections hold one entry, so it is enabled. After
    /// ClearFilesAsync, _files is null, so _files?.Any() is null, "is not true" holds, and it is
    /// disabled.
    /// </summary>
    private bool IsUploadDisabled => _saving is true || _files?.Any() is not true || !_fileNames.Any();

    private async Task OnFilesChangedInternal(IBrowserFile arg)
    {
        // A null file is ignored and the earlier selection stays as it was.
        if (arg is null)
        {
            return;
        }

        // Replaces any earlier selection instead of appending, so only the latest picked file is
        // uploaded.
        _files = new List<IBrowserFile>() { arg };
        _fileNames = _files?.Select(f => f.Name) ?? Array.Empty<string>();
        // Resets the highlight here as well, so the drag-enter style does not linger after a drop.
        ClearDragClass();

        // The parent is notified only after local state is updated.
        await OnFilesChanged.InvokeAsync(arg);
    }

    private async Task UploadFilesAsync()
    {
        // Repeats the buttons' disabled rule for calls that arrive anyway; a second click during
        // an upload returns here because _saving is true.
        if (IsUploadDisabled)
        {
            return;
        }

        if (_files?.Any() != true)
        {
            return;
        }

        // Set before the first await, so the re-render that follows shows both buttons disabled.
        this._saving = true;

        foreach (var file in _files)
        {
            // The maximum allowed size equals the file's own reported size. The stream is disposed
            // at the end of this iteration, after OnFilesUploaded and ClearFilesAsync are awaited,
            // so the parent must finish reading the content before its callback completes.
            await using var fileStream = file.OpenReadStream(file.Size);

            var content = new MultipartFormDataContent();
            content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
            // Adds one part named "Upload" with the browser file name. Convert.ToInt32 throws
            // OverflowException for sizes above int.MaxValue bytes.
            content.Add(
                content: new StreamContent(fileStream, Convert.ToInt32(file.Size)),
                name: "Upload",
                fileName: file.Name);

            await OnFilesUploaded.InvokeAsync(content);
            // Clearing sets _files to null, but foreach keeps using the list it already started
            // on; with one stored file the loop then ends. This call also sets _saving back to
            // false.
            await ClearFilesAsync();
        }
    }

    private async Task ClearFilesAsync()
    {
        // Clears and resets the MudFileUpload first. The hosting page must define the global
        // JavaScript function clearFileInputs, or InvokeVoidAsync throws a JSException.
        await this._fileUpload.ClearAsync();
        await this._fileUpload.ResetAsync();

        await JSRuntime.InvokeVoidAsync("clearFileInputs");

        // Local state resets only after the awaited calls succeed; if one throws, _saving and
        // _files keep their values.
        this._saving = false;
        this._files = default;
        this._fileNames = new List<string>();
        this._dragClass = DefaultDragClass;

        // The parent hears about the clear last, once every local field is reset.
        await OnFilesCleared.InvokeAsync();
    }
}
