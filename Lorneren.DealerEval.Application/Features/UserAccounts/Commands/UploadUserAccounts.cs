/*
 * Handle checks the upload, buffers it in memory and stores it as a blob named after a fresh
 * session id. Only after that does it send the queue message, so no message is sent if the blob
 * upload throws. The message carries the session id, the uploader's Auth0 id, the blob name and
 * its URI. The Validator checks only that a file is present.
 */
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Interfaces;
using Lorneren.DealerEval.Application.Configuration;
using Lorneren.DealerEval.Application.Services.Interfaces;
using Lorneren.DealerEval.Application.Services.Models;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;

namespace Lorneren.DealerEval.Application.Features.UserAccounts.Commands;

/// <summary>
/// Stores an uploaded user CSV in blob storage and queues its processing (ProcessUploadedUserAccounts),
/// as UploadDealers does for dealers.
/// </summary>
public static class UploadUserAccounts
{
    public record Command(string Auth0Id, IFormFile File) : IRequest<Response>;

    public class Response
    {
    }

    public class Handler(
        IServiceBusService serviceBus,
        IBlobStorageService blobService,
        IOptions<AzureServiceBusConfiguration> serviceBusConfig,
        IOptions<AzureBlobStorageConfiguration> blobStorageConfig) : IRequestHandler<Command, Response>
    {
        private const string FileFormatExceptionMessage = "The uploaded file was not in the expected format.";

        public async Task<Response> Handle(Command request, CancellationToken cancellationToken)
        {
            // Empty files are rejected here; the Validator does not check length.
            if (request.File == null || request.File.Length == 0)
            {
                throw new FileUploadException("An invalid file was uploaded.");
            }
            // Only the file name is checked, and case-insensitively, so "Users.CSV" passes; the
            // content is not inspected.
            if (!request.File.FileName.ToLower().EndsWith(".csv"))
            {
                throw new FileUploadException(FileFormatExceptionMessage);
            }

            // A new Guid for each upload gives each blob its own name; the user's file name
            // survives only in the OriginalName metadata.
            var sessionId = Guid.NewGuid();
            var fileName = $"{sessionId}.csv";

            await using var stream = new MemoryStream();
            await request.File.CopyToAsync(stream, cancellationToken);

            // ToArray copies the buffered bytes into the array sent to blob storage.
            var uri = await blobService.UploadBlobAsync(blobStorageConfig.Value.UserUploadContainer, fileName, stream.ToArray(),
                new BlobHeaders { ContentType = "text/csv", ContentDisposition = "attachment;filename=" + fileName },
                new Dictionary<string, string>
                {
                    { "SessionId", sessionId.ToString() },
                    { "OriginalName", request.File.FileName }
                },
                cancellationToken);

            // The message is sent only after the blob upload has finished.
            await serviceBus.SendMessageAsync(serviceBusConfig.Value.QueueName,
                new ProcessUserAccountUploadServiceBusMessage(sessionId, request.Auth0Id, fileName, uri), cancellationToken);

            return new Response();
        }
    }

    public class Validator : AbstractValidator<Command>
    {
        public Validator()
        {
            RuleFor(x => x.File).NotNull();
        }
    }
}
