using AutoMapper;
using Lorneren.DealerEval.Application.Common.Exceptions;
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

namespace Lorneren.DealerEval.Application.Features.Dealers.Commands;

/// <summary>
/// Command and handler for the queued step that moves a session's stored images into blob storage
/// and onto the dealer records.
/// </summary>
public class ProcessUploadedDealerImages
{
    /// <summary>
    ///     Represents a command to process uploaded dealer images.
    /// </summary>
    /// <param name="Message">The service bus message identifying the upload session.</param>
    public record Command(ProcessDealerImageUploadServiceBusMessage Message) : IRequest<Unit>;

    /// <summary>
    ///     Handles the processing of uploaded dealer images for a specific session.
    /// </summary>
    /// <param name="imageUploadRepo">Repository for accessing and managing uploaded dealer image data.</param>
    /// <param name="dealerRepo">Repository for accessing and managing dealer information.</param>
    public class Handler(
        ILogger<Handler> logger,
        IRepository<DealerImageUpload> imageUploadRepo,
        IDealerRepository dealerRepo,
        IBlobStorageService blobService,
        IOptions<AzureBlobStorageConfiguration> blobStorageConfig,
        TimeProvider timeProvider
    ) : IRequestHandler<Command, Unit>
    {
        /// <summary>
        /// The logger used for capturing and outputting log information.
        /// This variable is used to log information, warnings, and errors
        /// within the context of the ProcessUploadedDealerImages functionality.
        /// </summary>
        private readonly ILogger<Handler> _logger = logger;

        /// <summary>
        /// Repository for accessing and managing information on the uploaded images
        /// </summary>
        private readonly IRepository<DealerImageUpload> _imageUploadRepo = imageUploadRepo;

        /// <summary>
        /// Repository for accessing and managing dealer information
        /// </summary>
        private readonly IDealerRepository _dealerRepo = dealerRepo;

        /// <summary>
        /// Service for interacting with Azure Blob Storage to handle uploading and managing blobs
        /// </summary>
        private readonly IBlobStorageService _blobService = blobService;

        /// <summary>
        /// Represents the configuration settings for Azure Blob Storage.
        /// Stores the necessary configuration details required for interacting with blob storage services.
        /// </summary>
        private readonly AzureBlobStorageConfiguration _blobStorageConfig = blobStorageConfig.Value;

        /// <summary>
        /// Provides the current time within the application.
        /// </summary>
        private readonly TimeProvider _timeProvider = timeProvider;

        /// <summary>
        ///     Handles the processing of uploaded dealer images asynchronously for a given session.
        /// </summary>
        /// <param name="request">The command containing session information for the image upload process.</param>
        /// <param name="cancellationToken">A token to signal the operation should be canceled.</param>
        /// <returns>A Task representing the asynchronous operation. The result returns a Unit value indicating the process is complete.</returns>
        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            _logger.LogInformation("Processing uploaded dealer images for session {SessionId}", request.Message.SessionId);

            // Process the uploaded dealer images for the specified session.
            await ProcessImagesAsync(request, cancellationToken);

            return Unit.Value;
        }

        /// <summary>
        /// Upload each image to the blob storage account and then clear the session
        /// </summary>
        private async Task ProcessImagesAsync(Command request, CancellationToken cancellationToken)
        {
            // Every row carrying the message's SessionId is read in one query; rows from other
            // sessions are left alone.
            var uploadedImages = await _imageUploadRepo.Items.Where(x => x.SessionId == request.Message.SessionId)
                .ToListAsync(cancellationToken);

            // An empty session, such as one queued from an empty upload list, saves nothing and
            // deletes nothing.
            if (uploadedImages.Count > 0)
            {
                foreach (var uploadedImage in uploadedImages)
                {
                    // AsTracking lets SaveChangesAsync below persist the property changes. If one
                    // dealer appears in several rows, the context returns the same tracked
                    // instance, so the last row's values win.
                    var dealer = await _dealerRepo.Items.AsTracking().Where(x => x.DealerId == uploadedImage.DealerId)
                        .FirstOrDefaultAsync(cancellationToken);

                    // Throwing here ends the whole session: no dealer change is saved and no
                    // upload row is deleted, while blobs already uploaded for earlier rows stay in
                    // storage.
                    NotFoundException.ThrowIfNull(dealer, "The specified dealer could not be found");

                    var largeImageResult = await UploadImageLargeAsync(request, uploadedImage, cancellationToken);

                    // A failed upload returns null, so the dealer keeps its previous large photo
                    // URL.
                    if (!string.IsNullOrEmpty(largeImageResult))
                    {
                        dealer.PhotoLargeUrl = largeImageResult;
                    }

                    var smallImageResult = await UploadImageSmallAsync(request, uploadedImage, cancellationToken);

                    // Only the small image is copied onto the dealer as content, type, name and
                    // size; the large one is kept only as a URL.
                    if (!string.IsNullOrEmpty(smallImageResult))
                    {
                        dealer.PhotoSmallUrl = smallImageResult;
                        dealer.PhotoSmallContent = uploadedImage.PhotoSmallContent;
                        dealer.PhotoSmallContentType = uploadedImage.PhotoSmallContentType;
                        dealer.PhotoSmallFileName = uploadedImage.PhotoSmallFileName;
                        dealer.PhotoSmallSize = uploadedImage.PhotoSmallSize;
                    }

                    // Set for every row found, even when both uploads failed.
                    dealer.UpdatedDateUtc = _timeProvider.GetUtcNow().UtcDateTime;
                }

                // One save covers all dealers in the session. The upload rows are deleted only
                // after it succeeds, so a failed save leaves them in place.
                await _dealerRepo.SaveChangesAsync(cancellationToken);

                // Remove the processed image uploads for the session.
                await _dealerRepo.DeleteDealerImageUploadsAsync(request.Message.SessionId, cancellationToken);
            }
        }

        /// <summary>
        /// Upload the large image to azure blob storage
        /// </summary>
        private async Task<string?> UploadImageLargeAsync(Command request, DealerImageUpload uploadedImage,
            CancellationToken cancellationToken)
        {
            try
            {
                // Invalid Base64 throws FormatException and a null value throws
                // ArgumentNullException; both are caught below and the method returns null.
                var photoLargeBytes = Convert.FromBase64String(uploadedImage.PhotoLargeContent!);

                var blobHeaders = new BlobHeaders
                {
                    ContentType = uploadedImage.PhotoLargeContentType,
                    ContentDisposition = "attachment;filename=" + uploadedImage.PhotoLargeFileName
                };

                var tags = new Dictionary<string, string>
                {
                    { "SessionId", request.Message.SessionId.ToString() },
                    { "OriginalName", uploadedImage.PhotoLargeFileName! }
                };

                // The blob name nests under the dealer id: DealerId 42 and PhotoLargeId 7 give
                // "42/7_lg". The same ids always give the same name. The returned value is stored
                // on the dealer as text.
                return (await _blobService.UploadBlobAsync(_blobStorageConfig.DealerImageUploadContainer,
                    $"{uploadedImage.DealerId}/{uploadedImage.PhotoLargeId}_lg",
                    photoLargeBytes,
                    blobHeaders,
                    tags,
                    cancellationToken)).ToString();
            }
            catch (Exception e)
            {
                // This catch also takes OperationCanceledException, so a cancelled upload ends as
                // null here instead of propagating.
                _logger.LogError(e, "An error occurred while uploading image {ImageFileName} for dealer {DealerId}",
                    uploadedImage.PhotoLargeFileName, uploadedImage.DealerId);
            }

            return null;
        }

        /// <summary>
        /// Upload the small image to azure blob storage
        /// </summary>
        private async Task<string?> UploadImageSmallAsync(Command request, DealerImageUpload uploadedImage,
            CancellationToken cancellationToken)
        {
            try
            {
                var photoSmallBytes = Convert.FromBase64String(uploadedImage.PhotoSmallContent!);

                var blobHeaders = new BlobHeaders
                {
                    ContentType = uploadedImage.PhotoSmallContentType,
                    ContentDisposition = "attachment;filename=" + uploadedImage.PhotoSmallFileName
                };

                var tags = new Dictionary<string, string>
                {
                    { "SessionId", request.Message.SessionId.ToString() },
                    { "OriginalName", uploadedImage.PhotoSmallFileName! }
                };

                // Same layout as the large image with the "_sm" suffix: DealerId 42 and
                // PhotoSmallId 8 give "42/8_sm", so both sizes of one dealer share a prefix.
                return (await _blobService.UploadBlobAsync(_blobStorageConfig.DealerImageUploadContainer,
                    $"{uploadedImage.DealerId}/{uploadedImage.PhotoSmallId}_sm",
                    photoSmallBytes,
                    blobHeaders,
                    tags,
                    cancellationToken)).ToString();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "An error occurred while uploading image {ImageFileName} for dealer {DealerId}",
                    uploadedImage.PhotoSmallFileName, uploadedImage.DealerId);
            }

            return null;
        }
    }
}
