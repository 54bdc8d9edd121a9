/*
 * Declares asynchronous calls to show photos full screen, either one photo by URL or a carousel of
 * URLs or evaluation-answer images starting at a given index.
 */
using Lorneren.DealerEval.Application.Features.EvaluationAnswers.Models;

namespace Lorneren.DealerEval.Web.Shared.Services.Interfaces;

public interface IImageService
{
    public Task ShowImageFullScreenAsync(string photoUrl);
    public Task ShowCarouselFullScreenAsync(IEnumerable<string> photoUrls, int selectedPhotoIndex);
    public Task ShowCarouselFullScreenAsync(IEnumerable<EvaluationAnswerImageModel> photos, int selectedPhotoIndex);
}
