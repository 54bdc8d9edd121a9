/*
 * Fetches one UserAccountDetailItem for an Auth0 identifier by calling
 * IUserAccountRepository.GetUserAccountDetailByAuth0IdAsync with the caller's cancellation token.
 * A null result goes to NotFoundException.ThrowIfNull with a user-not-found message before
 * anything is returned.
 */
using MediatR;
using AutoMapper;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Microsoft.EntityFrameworkCore;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Application.Features.UserAccounts.Queries;

public static class GetUserAccountDetailByAuth0Id
{
    public record Query(string Auth0Id) : IRequest<UserAccountDetailItem>;

	internal class Handler(IUserAccountRepository repo) : IRequestHandler<Query, UserAccountDetailItem>
	{
        private readonly IUserAccountRepository _repo = repo;

		public async Task<UserAccountDetailItem> Handle(Query request, CancellationToken cancellationToken)
		{
            // No null or empty check runs here first, so the identifier goes straight to the
            // repository.
            var result = await _repo.GetUserAccountDetailByAuth0IdAsync(request.Auth0Id, cancellationToken);

            NotFoundException.ThrowIfNull(result, "The specified user could not be found");

            return result;
        }
	}
}
