/*
 * Fetches one dealer row by id from the DealerList repository and maps it to a DealerViewModel
 * with AutoMapper. A Query record carries the id, and MediatR passes it to Handler. A null lookup
 * result goes to NotFoundException.ThrowIfNull before mapping.
 */
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Application.Features.Dealers.Queries;

public class GetDealer
{
    public record Query(int DealerId) : IRequest<DealerViewModel>;

    internal class Handler : IRequestHandler<Query, DealerViewModel>
    {
        private readonly IRepository<DealerList> _repo;
        private readonly IMapper _mapper;

        public Handler(IRepository<DealerList> repo, IMapper mapper)
        {
            _repo = repo;
            _mapper = mapper;
        }

        public async Task<DealerViewModel> Handle(Query request, CancellationToken cancellationToken)
        {
            // Yields null when no row has the id. If several rows share it, the first one returned
            // is used, and since no ordering is applied that choice is not fixed.
            var item = await _repo.Items.FirstOrDefaultAsync(x => x.DealerId == request.DealerId, cancellationToken);

            NotFoundException.ThrowIfNull(item, "The specified dealer could not be found");
            // Relies on an AutoMapper mapping from DealerList to DealerViewModel being registered.
            return _mapper.Map<DealerViewModel>(item);
        }
    }
}
