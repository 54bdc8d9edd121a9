/*
 * Shows a dealer image, turns a picked browser file into large and small base64 copies, and
 * reports both to the parent. The displayed model is the large photo if one exists, otherwise the
 * small one. If that model has no content, PhotoUrl is used instead. When a file is picked,
 * missing models are created, both are filled, and the pair is returned through PhotoChanged. When
 * no file is passed, both models are replaced with empty ones.
 */
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components.DealerImage;

public class DealerImageChangedEventArgs
{
    public DealerImageModel PhotoLarge { get; set; }
    public DealerImageModel PhotoSmall { get; set; }
}

public partial class DealerImage
{
    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter]
    public string DealerName { get; set; }

    [Parameter]
    public DealerImageModel? PhotoLarge { get; set; }

    [Parameter]
    public DealerImageModel? PhotoSmall { get; set; }

    [Parameter]
    public string? PhotoUrl { get; set; }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public EventCallback<DealerImageChangedEventArgs> PhotoChanged { get; set; }

    private DealerImageModel? _displayPhoto;

    protected override void OnInitialized()
    {
        _displayPhoto = PhotoLarge ?? PhotoSmall;
    }

    private string GetImageSource()
    {
        if (!string.IsNullOrEmpty(_displayPhoto?.Content))
        {
            // Always labelled as PNG, whatever ContentType the model holds.
            return "data:image/png;base64, " + _displayPhoto.Content;
        }

        return PhotoUrl!;
    }

    private async Task OnFilesChanged(IBrowserFile arg)
    {
        if (arg != null)
        {
            // Asks the browser to scale the image to fit within 1200 by 1200, in the file's own
            // content type.
            var resizedFileLarge = await arg.RequestImageFileAsync(arg.ContentType, 1200, 1200);
            var bufferLarge = new byte[resizedFileLarge.Size];

            await using var streamLarge = resizedFileLarge.OpenReadStream(Globals.MaxImageUploadSize);
            // OpenReadStream throws if the resized file exceeds Globals.MaxImageUploadSize. With
            // throwOnEndOfStream false, a shorter stream leaves the rest of the buffer zeroed
            // instead of throwing.
            await streamLarge.ReadAtLeastAsync(bufferLarge, bufferLarge.Length, throwOnEndOfStream: false);

            var resizedFileSmall = await arg.RequestImageFileAsync(arg.ContentType, 250, 250);
            var bufferSmall = new byte[resizedFileSmall.Size];

            await using var streamSmall = resizedFileSmall.OpenReadStream(Globals.MaxImageUploadSize);
            await streamSmall.ReadAtLeastAsync(bufferSmall, bufferSmall.Length, throwOnEndOfStream: false);

            // An existing model keeps its ImageId and only its content fields are overwritten; a
            // new one gets a fresh Guid.
            PhotoLarge ??= new DealerImageModel { ImageId = Guid.NewGuid() };

            PhotoLarge.Content = Convert.ToBase64String(bufferLarge);
            PhotoLarge.FileName = arg.Name;
            PhotoLarge.ContentType = arg.ContentType;
            PhotoLarge.Size = resizedFileLarge.Size;

            PhotoSmall ??= new DealerImageModel { ImageId = Guid.NewGuid() };

            PhotoSmall.Content = Convert.ToBase64String(bufferSmall);
            PhotoSmall.FileName = arg.Name;
            PhotoSmall.ContentType = arg.ContentType;
            PhotoSmall.Size = resizedFileSmall.Size;
        }
        else
        {
            // Empty models have no content, so the display falls back to PhotoUrl.
            PhotoLarge = new DealerImageModel();
            PhotoSmall = new DealerImageModel();
        }

        // Recomputed because the photo parameters were reassigned above.
        _displayPhoto = PhotoLarge ?? PhotoSmall;

        await PhotoChanged.InvokeAsync(new DealerImageChangedEventArgs { PhotoLarge = PhotoLarge, PhotoSmall = PhotoSmall });
    }
}
