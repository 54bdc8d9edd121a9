/*
 * Resolves a user account from its Auth0 identifier into a UserAccountResponse, handling a MediatR
 * Query. The handler loads the account with its roles, business units, zone and district in one
 * query. It then looks up the newest successful login separately and copies both into the
 * response, flattening roles and business units to their names.
 */
using MediatR;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Lorneren.DealerEval.Application.Features.UserAccounts.Models;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Common.Extensions;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.UserAccounts.Queries;

public static class GetUserAccountByAuth0Id
{
    public record Query(string AuthId) : IRequest<UserAccountResponse>;

	internal class Handler(
		IRepository<UserAccount> userAccountRepo,
		IRepository<UserAccountLogin> userAccountLoginRepo,
		TimeProvider timeProvider) : IRequestHandler<Query, UserAccountResponse>
	{
		private readonly IRepository<UserAccount> _userAccountRepo = userAccountRepo;
		private readonly IRepository<UserAccountLogin> _userAccountLoginRepo = userAccountLoginRepo;
		private readonly TimeProvider _timeProvider = timeProvider;

		public async Task<UserAccountResponse> Handle(Query request, CancellationToken cancellationToken)
		{
			// Null or empty identifiers get the same message as an unknown user, and the database
			// is not queried.
			if (string.IsNullOrEmpty(request.AuthId))
				throw new NotFoundException("A valid user identity could not be found");

			// SingleOrDefaultAsync throws if two accounts share the Auth0Id; the Includes load the
			// navigations read when building the response.
			var user = await _userAccountRepo.Items
				.Include(u => u.UserAccountRoles).ThenInclude(u => u.Role)
				.Include(u => u.UserAccountBusinessUnits).ThenInclude(u => u.BusinessUnit)
				.Include(u => u.Zone)
				.Include(u => u.District)
				.SingleOrDefaultAsync(u => u.Auth0Id == request.AuthId, cancellationToken);

			NotFoundException.ThrowIfNull(user, "A valid user identity could not be found");

			// Only successful logins count, and descending Timestamp order makes FirstOrDefault
			// the latest one, or null when there are none.
			var record = await _userAccountLoginRepo.Items
			   .Where(u => u.UserAccountId == user.UserAccountId && u.WasSuccessful)
			   .OrderByDescending(x => x.Timestamp)
			   .FirstOrDefaultAsync(cancellationToken);

			// With no successful login on record, the current UTC time from the injected
			// TimeProvider is used instead, so a first-time user reports now.
			var loginDate = record?.Timestamp ?? _timeProvider.GetUtcNow().UtcDateTime;

			return new UserAccountResponse
			{
				UserAccountId = user.UserAccountId,
				FirstName = user.FirstName,
				LastName = user.LastName,
				EmailAddress = user.EmailAddress,
				Auth0Id = user.Auth0Id,
				IsActive = user.IsActive,
				IsEmailVerified = user.IsVerified,
                ZoneId = user.ZoneId,
                ZoneName = user.Zone?.ZoneName,
				DistrictName = user.District?.DistrictName,
				DistrictId = user.DistrictId,
				LastLoginDateUtc = loginDate,
                Roles = [.. user.UserAccountRoles.Select(x => x.Role.RoleName)],
                BusinessUnits = [.. user.UserAccountBusinessUnits.Select(x => x.BusinessUnit.BusinessUnitName)]
            };
		}
	}
}
