/*
 * Opens MudBlazor dialogs for full-screen image viewing: one method shows a single image by URL,
 * and two overloads show a carousel built from URLs or from answer image models. Each builds
 * DialogParameters, opens the dialog with its header hidden, and awaits the result, so the
 * returned task finishes only when the user closes the dialog.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lorneren.DealerEval.Application.Features.EvaluationAnswers.Models;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Services
{
    public class ImageService : IImageService
    {
        private readonly IDialogService _dialogService;

        /// <summary>
        /// The dialog service comes from dependency injection and is the only state the class
        /// keeps.
        /// </summary>
        public ImageService(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public async Task ShowImageFullScreenAsync(string photoUrl)
        {

            // The key must match the parameter name on FullScreenImageViewer, since
            // DialogParameters are assigned to the dialog component by name.
            var parameters = new DialogParameters
            {
                { "ImageSrc", photoUrl }
            };

            // Single images use FullWidth true, while both carousel overloads pass FullWidth
            // false; the empty title is never seen because NoHeader hides the header.
            var dialog = await _dialogService.ShowAsync<FullScreenImageViewer>(string.Empty, parameters, new DialogOptions
            {
                CloseOnEscapeKey = true,
                FullWidth = true,
                CloseButton = true,
                NoHeader = true,
                MaxWidth = MaxWidth.ExtraLarge
            });

            var result = await dialog.Result;
        }

        public async Task ShowCarouselFullScreenAsync(IEnumerable<string> photoUrls, int selectedPhotoIndex)
        {
            var parameters = new DialogParameters
            {
                { "ImageUrls", photoUrls },
                { "SelectedPhotoIndex", selectedPhotoIndex }
            };

            var dialog = await _dialogService.ShowAsync<FullScreenImageCarousel>(string.Empty, parameters, new DialogOptions
            {
                CloseOnEscapeKey = true,
                FullWidth = false,
                CloseButton = true,
                NoHeader = true,
                MaxWidth = MaxWidth.ExtraLarge
            });

            var result = await dialog.Result;
        }

        /// <summary>
        /// Same dialog as the URL overload, but passes the models under the "Images" key instead of
        /// "ImageUrls".
        /// </summary>
        public async Task ShowCarouselFullScreenAsync(IEnumerable<EvaluationAnswerImageModel> photos, int selectedPhotoIndex)
        {
            var parameters = new DialogParameters
            {
                { "Images", photos },
                { "SelectedPhotoIndex", selectedPhotoIndex }
            };

            var dialog = await _dialogService.ShowAsync<FullScreenImageCarousel>(string.Empty, parameters, new DialogOptions
            {
                CloseOnEscapeKey = true,
                FullWidth = false,
                CloseButton = true,
                NoHeader = true,
                MaxWidth = MaxWidth.ExtraLarge
            });

            var result = await dialog.Result;
        }
    }
}
