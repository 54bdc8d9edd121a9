using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.UserAccounts.Models;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

public class UserAccountRepository(DealerEvalServerContext context, TimeProvider timeProvider)
    : Repository<UserAccount>(context, timeProvider), IUserAccountRepository
{
    /// <summary>
    /// The account, its effective role (EffectiveRole view) and what it may see, as comma lists: a corporate user or
    /// national DSM every zone, district and dealer; a DBM its zone and the dealers whose DBM district is in it;
    /// a zone DSM its zone and the dealers whose sales district is in it; a district DSM its district and its dealers.
    /// Dealers are limited to the account's business units. Null when no account has the Auth0 id.
    /// </summary>
    public async Task<UserAccountDetailItem> GetUserAccountDetailByAuth0IdAsync(string auth0Id, CancellationToken cancellationToken)
    {
        var account = await Context.UserAccounts
            .Where(u => u.Auth0Id == auth0Id)
            .Select(u => new
            {
                u.UserAccountId, u.Auth0Id, u.FirstName, u.LastName, u.EmailAddress, u.ZoneId, u.DistrictId, u.IsActive,
                BusinessUnitIds = u.UserAccountBusinessUnits.Select(b => b.BusinessUnitId).OrderBy(b => b).ToList(),
            })
            .FirstOrDefaultAsync(cancellationToken);
        if (account is null)
        {
            return null!;
        }

        var role = await Context.EffectiveRoles.FirstOrDefaultAsync(r => r.UserAccountId == account.UserAccountId, cancellationToken);

        var districts = Context.Districts.AsQueryable();
        var dealers = Context.Dealers
            .Where(d => d.DealerBusinessUnits.Any(b => account.BusinessUnitIds.Contains(b.BusinessUnitId)));
        if (role is { IsCorporate: 0, IsNationalDSM: 0 })
        {
            if (role.IsDBM == 1)
            {
                dealers = dealers.Where(d => d.DbmDistrict.ZoneId == account.ZoneId);
            }
            else if (role.IsZoneDSM == 1)
            {
                dealers = dealers.Where(d => d.SalesDistrict.ZoneId == account.ZoneId);
            }
            else
            {
                dealers = dealers.Where(d => d.SalesDistrictId == account.DistrictId);
            }

            districts = role is { IsDBM: 0, IsZoneDSM: 0 }
                ? districts.Where(d => d.DistrictId == account.DistrictId)
                : districts.Where(d => d.ZoneId == account.ZoneId);
        }

        var zoneIds = await districts.Select(d => d.ZoneId).Distinct().OrderBy(z => z).ToListAsync(cancellationToken);
        var districtIds = await districts.Select(d => d.DistrictId).OrderBy(d => d).ToListAsync(cancellationToken);
        var dealerIds = await dealers.Select(d => d.DealerId).OrderBy(d => d).ToListAsync(cancellationToken);

        return new UserAccountDetailItem
        {
            UserAccountId = account.UserAccountId,
            Auth0Id = account.Auth0Id!,
            FirstName = account.FirstName,
            LastName = account.LastName,
            EmailAddress = account.EmailAddress,
            ZoneId = account.ZoneId,
            DistrictId = account.DistrictId,
            IsActive = account.IsActive,
            EffectiveRoleId = role?.EffectiveRoleId,
            BusinessUnitIds = string.Join(',', account.BusinessUnitIds),
            ZoneIds = string.Join(',', zoneIds),
            DistrictIds = string.Join(',', districtIds),
            DealerIds = string.Join(',', dealerIds),
        };
    }

    /// <summary>
    /// Adds or updates (found by Auth0 id or e-mail) the account of an uploaded user: names, Auth0 id, zone and district
    /// (added when missing), and its roles and business units replaced by the uploaded ones. A new account is active.
    /// </summary>
    public async Task UpsertUserAccountAsync(UpsertUserAccountModel model, CancellationToken cancellationToken)
    {
        var zoneId = await UploadMerge.ZoneIdAsync(Context, model.ZoneName, cancellationToken);
        var districtId = await UploadMerge.DistrictIdAsync(Context, model.ZoneName, model.DistrictName, cancellationToken);
        var email = model.EmailAddress.ToLower();
        var account = await Context.UserAccounts.AsTracking().AsSplitQuery().Include(u => u.UserAccountRoles).Include(u => u.UserAccountBusinessUnits)
            .FirstOrDefaultAsync(u => u.Auth0Id == model.Auth0Id || u.EmailAddress.ToLower() == email, cancellationToken)
            ?? Context.UserAccounts.Add(new UserAccount { IsActive = true }).Entity;

        account.Auth0Id = model.Auth0Id;
        account.FirstName = model.FirstName;
        account.LastName = model.LastName;
        account.EmailAddress = model.EmailAddress;
        account.ZoneId = zoneId;
        account.DistrictId = districtId;

        account.UserAccountRoles.Where(r => r.RoleId != model.RoleId).ToList().ForEach(r => account.UserAccountRoles.Remove(r));
        if (account.UserAccountRoles.Count == 0)
        {
            account.UserAccountRoles.Add(new UserAccountRole { RoleId = model.RoleId });
        }

        var businessUnitIds = UploadMerge.BusinessUnitIds(model.BusinessUnits);
        account.UserAccountBusinessUnits.Where(b => !businessUnitIds.Contains(b.BusinessUnitId)).ToList()
            .ForEach(b => account.UserAccountBusinessUnits.Remove(b));
        foreach (var id in businessUnitIds.Where(id => account.UserAccountBusinessUnits.All(b => b.BusinessUnitId != id)))
        {
            account.UserAccountBusinessUnits.Add(new UserAccountBusinessUnit { BusinessUnitId = id });
        }

        await Context.SaveChangesAsync(cancellationToken);
    }
}
