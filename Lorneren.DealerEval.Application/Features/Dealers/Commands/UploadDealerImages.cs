using AutoMapper;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Interfaces;
using Lorneren.DealerEval.Application.Configuration;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Lorneren.DealerEval.Application.Features.Dealers.Commands;

/// <summary>
/// Command and handler that stage uploaded images in the database and queue a message to process
/// them.
/// </summary>
public class UploadDealerImages
{
    /// <summary>
    ///     Represents a command to upload dealer images.
    /// </summary>
    /// <param name="DealerImages">The collection of dealer images to be uploaded.</param>
    /// <param name="Auth0Id">The authenticated user's id</param>
    public record Command(IList<DealerImageUploadRequest> DealerImages, string Auth0Id) : IRequest<Unit>;

    /// <summary>
    ///     Handles the uploading of dealer images.
    /// </summary>
    /// <param name="serviceBus">Service for handling operations related to sending messages over the service bus.</param>
    /// <param name="serviceBusConfig">Configuration object for Azure Service Bus containing settings such as the queue name.</param>
    public class Handler(
        ILogger<Handler> logger,
        IRepository<DealerImageUpload> repo,
        IServiceBusService serviceBus,
        IOptions<AzureServiceBusConfiguration> serviceBusConfig
    ) : IRequestHandler<Command, Unit>
    {
        /// <summary>
        /// The logger used for capturing and outputting log information.
        /// This variable is used to log information, warnings, and errors
        /// within the context of the UploadDealerImages functionality.
        /// </summary>
        private readonly ILogger<Handler> _logger = logger;

        /// <summary>
        /// Repository for managing DealerImageUpload entities.
        /// </summary>
        /// <remarks>
        /// It is used to store the uploaded dealer images until they are processed.
        /// </remarks>
        private readonly IRepository<DealerImageUpload> _repo = repo;

        /// <summary>
        /// Represents the Azure Service Bus service used for sending messages.
        /// </summary>
        private readonly IServiceBusService _serviceBus = serviceBus;

        /// <summary>
        /// Provides the configuration settings for Azure Service Bus.
        /// </summary>
        /// <remarks>
        /// This configuration contains the name of the queue that receives the processing message.
        /// </remarks>
        private readonly AzureServiceBusConfiguration _serviceBusConfig = serviceBusConfig.Value;

        /// <summary>
        ///     Handles the upload of dealer images, which are stored and queued for processing.
        /// </summary>
        /// <param name="request">The command containing the dealer images to be uploaded.</param>
        /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            // A fresh id per request groups this batch's rows. The processing step selects them by
            // this id and deletes them by it afterwards.
            var sessionId = Guid.NewGuid();

            // An empty list still stores nothing and sends a message; the processing step then
            // finds no rows and does nothing.
            _logger.LogInformation("Uploading {DealerImageCount} dealer images for session {SessionId}",
                request.DealerImages.Count, sessionId);

            // Bulk upload the dealer images to the database.
            await UploadDealerImagesAsync(request, sessionId, cancellationToken);

            // Publish a message that will initiate the processing of the uploaded dealer images.
            await _serviceBus.SendMessageAsync(_serviceBusConfig.QueueName,
                new ProcessDealerImageUploadServiceBusMessage(sessionId, request.Auth0Id), cancellationToken);

            return Unit.Value;
        }

        /// <summary>
        /// Bulk upload the dealer images to the database
        /// </summary>
        private async Task UploadDealerImagesAsync(Command request, Guid sessionId, CancellationToken cancellationToken)
        {
            // The projection is lazy and is enumerated once by AddRangeAsync. Content is stored as
            // received; the processing step decodes it as Base64.
            var dealerImageUploads = request.DealerImages.Select(x => new DealerImageUpload
            {
                SessionId = sessionId,
                DealerId = x.DealerId,
                PhotoLargeId = x.PhotoLargeId,
                PhotoLargeContent = x.PhotoLargeContent,
                PhotoLargeSize = x.PhotoLargeSize,
                PhotoLargeContentType = x.PhotoLargeContentType,
                PhotoLargeFileName = x.PhotoLargeFileName,

                PhotoSmallId = x.PhotoSmallId,
                PhotoSmallContent = x.PhotoSmallContent,
                PhotoSmallSize = x.PhotoSmallSize,
                PhotoSmallContentType = x.PhotoSmallContentType,
                PhotoSmallFileName = x.PhotoSmallFileName
            });

            // The rows are saved before Handle sends the message, so they exist when the processor
            // runs. If sending fails, the saved rows remain with no message queued for them.
            await _repo.AddRangeAsync(dealerImageUploads, cancellationToken);
            await _repo.SaveChangesAsync(cancellationToken);
        }
    }
}
