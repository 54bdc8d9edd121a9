/*
 * Handle downloads the blob named in the queue message from the user-upload container, parses it
 * into rows with UserAccountUploadMap, and works through the rows one at a time. For each row with
 * an e-mail address, it first resolves an Auth0 user id through FindOrRegisterAsync. It then
 * passes the result of ToUpsertModel to the repository, so each row's lookup or registration
 * finishes before that row's upsert. An exception from any step ends the loop, and the later rows
 * are not processed.
 */
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Configuration;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.UserAccounts.Models;
using Lorneren.DealerEval.Application.Services.Interfaces;
using Lorneren.DealerEval.Application.Services.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Lorneren.DealerEval.Application.Features.UserAccounts.Commands;

/// <summary>
/// Reads an uploaded user CSV from blob storage; for each row finds the user in Auth0 by e-mail (registering
/// the missing ones) and upserts the user account with its role, zone/district and business units.
/// </summary>
public static class ProcessUploadedUserAccounts
{
    public record Command(ProcessUserAccountUploadServiceBusMessage Message) : IRequest<Unit>;

    public class Handler(
        ILogger<Handler> logger,
        IUserAccountRepository repo,
        IAuth0Service auth0Service,
        IBlobStorageService blobService,
        IOptions<AzureBlobStorageConfiguration> blobStorageConfig,
        ICsvProcessor csvProcessor) : IRequestHandler<Command, Unit>
    {
        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            // The session id is the one UploadUserAccounts generated, and it is also the blob's
            // file name.
            logger.LogInformation("Processing uploaded user accounts for session {SessionId}", request.Message.SessionId);

            var data = await blobService.GetBlobContentsAsync(blobStorageConfig.Value.UserUploadContainer, request.Message.FileName, cancellationToken);

            using StreamReader reader = new(new MemoryStream(data), System.Text.Encoding.Default);
            var users = await csvProcessor.ReadFileAsync<UserAccountUploadModel, UserAccountUploadMap>(reader);

            // Rows with a blank e-mail are skipped, because the e-mail is the Auth0 lookup key and
            // later code dereferences it with the null-forgiving operator.
            foreach (var user in users.Where(x => !string.IsNullOrWhiteSpace(x.EmailAddress)))
            {
                var auth0Id = await FindOrRegisterAsync(user, cancellationToken);
                await repo.UpsertUserAccountAsync(ToUpsertModel(user, auth0Id), cancellationToken);
            }

            return Unit.Value;
        }

        private async Task<string> FindOrRegisterAsync(UserAccountUploadModel user, CancellationToken cancellationToken)
        {
            var found = await auth0Service.GetUsersByEmailAsync(user.EmailAddress!.Trim(), cancellationToken);
            // When several Auth0 users share the e-mail, the first one returned is used.
            if (found.Count > 0)
            {
                return found[0].UserId;
            }

            // Registration happens only when the lookup found nobody; the names are sent as read,
            // without trimming.
            var registered = await auth0Service.RegisterUserAsync(new Auth0UserRegistrationRequest
            {
                Email = user.EmailAddress.Trim(),
                FirstName = user.FirstName,
                LastName = user.LastName
            }, cancellationToken);

            return registered.UserId;
        }

        /// <summary>
        /// A DBM manages the zone of "Zone" (or of "Zone/District"). A Sales user is a district DSM when "Zone/District"
        /// names one (zone letter, then district), a zone DSM when only "Zone" is given, otherwise a national DSM.
        /// </summary>
        internal static UpsertUserAccountModel ToUpsertModel(UserAccountUploadModel user, string auth0Id)
        {
            var zoneDistrict = user.ZoneDistrict?.Trim();
            // A blank Zone becomes null, so the branches below treat it as absent.
            var zone = string.IsNullOrWhiteSpace(user.Zone) ? null : user.Zone.Trim();
            var model = new UpsertUserAccountModel
            {
                Auth0Id = auth0Id,
                FirstName = user.FirstName?.Trim() ?? string.Empty,
                LastName = user.LastName?.Trim() ?? string.Empty,
                EmailAddress = user.EmailAddress!.Trim(),
                BusinessUnits = user.BusinessUnits
            };

            // The type is trimmed and compared ignoring case.
            if (string.Equals(user.Type?.Trim(), UserAccountUploadTypes.DBM, StringComparison.OrdinalIgnoreCase))
            {
                model.RoleId = Roles.DBM.Value;
                // Without a Zone, the zone is the first character of Zone/District: "C12" gives
                // "C".
                model.ZoneName = zone ?? (string.IsNullOrEmpty(zoneDistrict) ? null : zoneDistrict[..1]);
            }
            else if (zoneDistrict?.Length > 1)
            {
                // Zone/District takes precedence over Zone here. "C12" gives zone "C" and district
                // "12", while a single character such as "C" fails the length check and falls
                // through to the branches below.
                model.RoleId = Roles.DistrictDSM.Value;
                model.ZoneName = zoneDistrict[..1];
                model.DistrictName = zoneDistrict[1..];
            }
            else if (zone is not null)
            {
                model.RoleId = Roles.ZoneDSM.Value;
                model.ZoneName = zone;
            }
            else
            {
                // ZoneName and DistrictName stay null for this role.
                model.RoleId = Roles.NationalDSM.Value;
            }

            return model;
        }
    }
}
