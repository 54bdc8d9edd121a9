/*
 * Accepts an uploaded dealer file for later processing. The handler rejects a missing or empty
 * file and any name not ending in ".csv". It then copies the file into blob storage under a name
 * built from a new session GUID, and queues a service bus message that points at the stored blob.
 * CsvHelper header and bad-data exceptions that reach the handler are rethrown as
 * FileUploadException with the same format message. The empty Response only signals that the file
 * was stored and the message was sent.
 */
using CsvHelper;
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
using System.Diagnostics.CodeAnalysis;

namespace Lorneren.DealerEval.Application.Features.Dealers.Commands
{
    public static class UploadDealers
    {
        /// <summary>
        /// Auth0Id is not checked here and is passed into the queued message unchanged.
        /// </summary>
        public record Command(string Auth0Id, IFormFile File) : IRequest<Response>;

        [ExcludeFromCodeCoverage]
        public class Response
        {
        }

        public class Handler : IRequestHandler<Command, Response>
        {
            private readonly IServiceBusService _serviceBus;
            private readonly IBlobStorageService _blobService;
            private readonly AzureServiceBusConfiguration _serviceBusConfig;
            private readonly AzureBlobStorageConfiguration _blobStorageConfig;

            /// <summary>
            /// The extension check and both CsvHelper catch blocks share this message, so callers
            /// see one wording for any format problem.
            /// </summary>
            private const string FileFormatExceptionMessage = "The uploaded file was not in the expected format.";

            public Handler(IServiceBusService serviceBus,
                           IBlobStorageService blobService,
                           IOptions<AzureServiceBusConfiguration> serviceBusConfig,
                           IOptions<AzureBlobStorageConfiguration> blobStorageConfig)
            {
                _serviceBus = serviceBus;
                _blobService = blobService;
                _serviceBusConfig = serviceBusConfig.Value;
                _blobStorageConfig = blobStorageConfig.Value;
            }

            public async Task<Response> Handle(Command request, CancellationToken cancellationToken)
            {
                try
                {
                    // A null or zero-length file is rejected before anything is stored or sent.
                    if (request.File == null || request.File.Length == 0)
                    {
                        throw new FileUploadException("An invalid file was uploaded.");
                    }
                    // ToLower makes the check case-insensitive, so "Dealers.CSV" passes and
                    // "dealers.csv.txt" fails. Only the file name is checked here, not the
                    // contents.
                    if (!request.File.FileName.ToLower().EndsWith(".csv"))
                    {
                        throw new FileUploadException(FileFormatExceptionMessage);
                    }

                    // One GUID per upload links the blob name, the blob metadata and the queued
                    // message.
                    var sessionId = Guid.NewGuid();
                    var uploadResult = await UploadFileAsync(request, sessionId, cancellationToken);

                    // The message goes out only after the upload has returned, so a failed upload
                    // never queues a message. The constructor takes the blob name (Item2) before
                    // the URI (Item1).
                    await _serviceBus.SendMessageAsync(_serviceBusConfig.QueueName,
                        new ProcessDealerUploadServiceBusMessage(sessionId, request.Auth0Id, uploadResult.Item2, uploadResult.Item1), cancellationToken);
                }
                catch (HeaderValidationException)
                {
                    // Only these two CsvHelper exception types are translated. FileUploadException
                    // from the checks above, storage errors and service bus errors pass through
                    // unchanged.
                    throw new FileUploadException(FileFormatExceptionMessage);
                }
                catch (BadDataException)
                {
                    throw new FileUploadException(FileFormatExceptionMessage);
                }

                return new Response();
            }

            /// <summary>
            /// Buffers the whole upload in memory and then hands it to blob storage as a byte
            /// array.
            /// </summary>
            private async Task<(Uri, string)> UploadFileAsync(Command request, Guid sessionId, CancellationToken cancellationToken)
            {
                await using var stream = new MemoryStream();
                await request.File.CopyToAsync(stream, cancellationToken);
                stream.Position = 0;

                // The stored name comes only from the session GUID, so the client's name is kept
                // in metadata. For example, "dealers.csv" is stored as "<guid>.csv" with
                // OriginalName "dealers.csv".
                var fileName = $"{sessionId}.csv";
                var blobHeaders = new BlobHeaders()
                {
                    ContentType = "text/csv",
                    ContentDisposition = "attachment;filename=" + fileName
                };

                var metadata = new Dictionary<string, string>
                {
                    { "SessionId", sessionId.ToString() },
                    { "OriginalName", request.File.FileName }
                };

                // The target container comes from the blob storage configuration, not from the
                // request.
                var uri = await _blobService.UploadBlobAsync(_blobStorageConfig.DealerUploadContainer, fileName, stream.ToArray(), blobHeaders, metadata, cancellationToken);

                // The tuple holds the URI first and the file name second, as the caller expects
                // when it builds the message.
                return (uri, fileName);
            }
        }

        public class Validator : AbstractValidator<Command>
        {
            public Validator()
            {
                // This only rejects a null file. The empty-file and extension checks happen in
                // Handle.
                RuleFor(x => x.File).NotNull();
            }
        }
    }
}
