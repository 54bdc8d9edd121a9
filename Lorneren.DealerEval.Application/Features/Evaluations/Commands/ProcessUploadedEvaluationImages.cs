/*
 * Turns the base64 images uploaded for one session into stored blobs and saved image records. The
 * handler loads every upload row whose session id matches the message. For each row it decodes the
 * content and uploads it to the configured container. Each successful upload yields a new image
 * record that points at the blob URL; a failed row is logged and skipped, so the other rows still
 * go through. All new records are added and saved in one call at the end, after every upload has
 * been attempted.
 */
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus;
using Lorneren.DealerEval.Application.Configuration;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Services.Interfaces;
using Lorneren.DealerEval.Application.Services.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

using MediatR;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Commands;

public class ProcessUploadedEvaluationImages
{
    public record Command(ProcessEvaluationUploadServiceBusMessage Message) : IRequest<Unit>;

    public class Handler : IRequestHandler<Command, Unit>
    {
        private readonly ILogger<Handler> _logger;
        private readonly IRepository<EvaluationAnswerImageUpload> _imageUploadRepo;
        private readonly IRepository<EvaluationAnswerImage> _imageRepo;
        private readonly IBlobStorageService _blobService;
        private readonly AzureBlobStorageConfiguration _blobStorageConfig;

        public Handler(
            ILogger<Handler> logger,
            IRepository<EvaluationAnswerImageUpload> imageUploadRepo,
            IRepository<EvaluationAnswerImage> imageRepo,
            IBlobStorageService blobService,
            IOptions<AzureBlobStorageConfiguration> blobStorageConfig) 
        {
            _logger = logger;
            _imageUploadRepo = imageUploadRepo;
            _imageRepo = imageRepo;
            _blobService = blobService;
            // The options value is read once, here, and reused for every upload this handler
            // performs.
            _blobStorageConfig = blobStorageConfig.Value;
        }

        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            _logger.LogInformation("Processing uploaded evaluation images for session {SessionId}", request.Message.SessionId);
            await ProcessImagesAsync(request, cancellationToken);
            return Unit.Value;
        }

        private async Task ProcessImagesAsync(Command request, CancellationToken cancellationToken)
        {
            // This loads all matching rows into memory, including their full base64 content,
            // before any upload starts.
            var uploadedImages = await _imageUploadRepo.Items.Where(x => x.SessionId == request.Message.SessionId).ToListAsync(cancellationToken);
            // When the session has no upload rows, nothing is added and no save is made.
            if (uploadedImages.Count > 0)
            {
                var newImages = new List<EvaluationAnswerImage>();
                foreach (EvaluationAnswerImageUpload uploadedImage in uploadedImages)
                {
                    var image = await UploadImageAsync(request, uploadedImage, cancellationToken);
                    // A null result means the row's upload threw and was logged, so that row
                    // produces no image record.
                    if (image != null)
                    {
                        newImages.Add(image);
                    }
                }

                // There is one save for the whole batch; if every upload failed, the list is empty
                // and the save adds nothing new.
                _imageRepo.AddRange(newImages);
                await _imageRepo.SaveChangesAsync(cancellationToken);
            }
        }

        private async Task<EvaluationAnswerImage?> UploadImageAsync(Command request, EvaluationAnswerImageUpload uploadedImage, CancellationToken cancellationToken)
        {
            try
            {
                // convert image from base64 to byte array
                byte[] imageBytes = Convert.FromBase64String(uploadedImage.Content);

                // setup blob headers
                var blobHeaders = new BlobHeaders
                {
                    ContentType = uploadedImage.ContentType, 
                    ContentDisposition = $"attachment;filename={uploadedImage.FileName}"
                };

                // setup blob metadata
                var metadata = new Dictionary<string, string>
                {
                    { "SessionId", request.Message.SessionId.ToString() },
                    { "OriginalName", uploadedImage.FileName }
                };

                // The blob name is the answer id, a slash, then the image id; answer 12 and image
                // 34 give "12/34", so all images of one answer share a prefix.
                var blobUrl = await _blobService.UploadBlobAsync(_blobStorageConfig.EvaluationImageUploadContainer, $"{uploadedImage.EvaluationAnswerId}/{uploadedImage.EvaluationAnswerImageId}", imageBytes, blobHeaders, metadata, cancellationToken);

                return new EvaluationAnswerImage()
                {
                    EvaluationAnswerId = uploadedImage.EvaluationAnswerId,
                    FileName = uploadedImage.FileName,
                    ContentType = uploadedImage.ContentType,
                    Size = uploadedImage.Size,
                    Url = blobUrl.ToString()
                };
            }
            catch (Exception e)
            {
                // Any exception from decoding or uploading ends up here, and control falls through
                // to the null return.
                _logger.LogError(e, "An error occurred while uploading image {ImageFileName} for EvaluationAnswerId {EvaluationAnswerId}", uploadedImage.FileName, uploadedImage.EvaluationAnswerId);
            }

            return null;
        }
    }
}
