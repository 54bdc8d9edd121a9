/*
 * Imports a dealer CSV that was uploaded to blob storage. The handler downloads the blob, parses
 * its rows into DealerUpload records, tags each row with the upload session id, and hands the full
 * list to the repository for a batch upload and merge. The container comes from the bound blob
 * storage options, and the file name and session come from the service bus message inside the
 * command.
 */
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Configuration;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Services.Interfaces;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Lorneren.DealerEval.Application.Features.Dealers.Commands;

public static class ProcessUploadedDealers
{
    public record Command(ProcessDealerUploadServiceBusMessage Message) : IRequest<Unit>;

    public class Handler : IRequestHandler<Command, Unit>
    {
        private readonly ILogger<Handler> _logger;
        private readonly IDealerRepository _repo;
        private readonly IBlobStorageService _blobService;
        private readonly AzureBlobStorageConfiguration _blobStorageConfig;
        private readonly ICsvProcessor _csvProcessor;

        public Handler(
            ILogger<Handler> logger,
            IDealerRepository repo,
            IBlobStorageService blobService,
            IOptions<AzureBlobStorageConfiguration> blobStorageConfig,
            ICsvProcessor csvProcessor)
        {
            _logger = logger;
            _repo = repo;
            _blobService = blobService;
            _csvProcessor = csvProcessor;
            // The options value is read once at construction and reused for every message this
            // handler processes.
            _blobStorageConfig = blobStorageConfig.Value;
        }

        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            _logger.LogInformation(
                "Processing uploaded dealers for session {SessionId}",
                request.Message.SessionId);

            // The whole blob is loaded into a byte array before any parsing starts, so memory use
            // grows with the file size.
            var data = await _blobService.GetBlobContentsAsync(_blobStorageConfig.DealerUploadContainer, request.Message.FileName, cancellationToken);

            await using MemoryStream stream = new();

            stream.Write(data, 0, data.Length);
            // Writing leaves the position at the end of the stream, so it is rewound here. Without
            // this the reader would start at the end and parse no rows.
            stream.Position = 0;

            using StreamReader reader = new(stream, System.Text.Encoding.Default);
            // On .NET Core and later, Encoding.Default is UTF-8. DealerUploadMap controls how CSV
            // columns bind to DealerUpload properties.
            var dealers = await _csvProcessor.ReadFileAsync<DealerUpload, DealerUploadMap>(reader);
            // The session id is taken from the message rather than the file, so every parsed row
            // carries the session that triggered this run.
            dealers.ForEach(x => x.SessionId = request.Message.SessionId);

            // The session id is passed both separately and on each row.
            await _repo.BatchUploadAndMergeDealersAsync(request.Message.SessionId, dealers, cancellationToken);

            return Unit.Value;
        }
    }
}
