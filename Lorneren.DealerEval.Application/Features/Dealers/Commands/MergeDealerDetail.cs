/*
 * Logs which dealers are being merged and passes the optional dealer id list to the repository's
 * merge call, then returns MediatR's Unit. A null list is logged as an empty JSON array.
 */
using Lorneren.DealerEval.Application.Data.Repositories;
using MediatR;
using Microsoft.Extensions.Logging;

namespace Lorneren.DealerEval.Application.Features.Dealers.Commands;

public static class MergeDealerDetail
{
    /// <summary>
    /// DealerIds defaults to null, so the command can be sent with no ids at all.
    /// </summary>
    public record Command(IEnumerable<int>? DealerIds = null) : IRequest<Unit>;

    public class Handler : IRequestHandler<Command, Unit>
    {
        private readonly ILogger<Handler> _logger;
        private readonly IDealerRepository _repo;

        public Handler(
            ILogger<Handler> logger,
            IDealerRepository repo)
        {
            _logger = logger;
            _repo = repo;
        }

        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            _logger.LogInformation(
                "Merging dealer details for dealers {DealerIds}",
                System.Text.Json.JsonSerializer.Serialize(request.DealerIds ?? Array.Empty<int>()));

            // The repository receives request.DealerIds exactly as sent, including null.
            await _repo.MergeDealerDetailAsync(request.DealerIds, cancellationToken);

            return Unit.Value;
        }
    }
}
