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

        var dealers = VisibleDealers(Context, role, account.ZoneId, account.DistrictId, account.BusinessUnitIds);
        var districts = Context.Districts.AsQueryable();
        if (role is { IsCorporate: 0, IsNationalDSM: 0 })
        {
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
    /// The dealers of the business units that an account of this role, zone and district may see: all for corporate and
    /// national DSM (or no role), the DBM zone's for a DBM, the sales zone's for a zone DSM, the sales district's for a district DSM.
    /// </summary>
    internal static IQueryable<Dealer> VisibleDealers(DealerEvalServerContext context, EffectiveRole? role, int? zoneId, int? districtId, List<int> businessUnitIds)
    {
        var dealers = context.Dealers.Where(d => d.DealerBusinessUnits.Any(b => businessUnitIds.Contains(b.BusinessUnitId)));
        return role is not { IsCorporate: 0, IsNationalDSM: 0 } ? dealers
            : role.IsDBM == 1 ? dealers.Where(d => d.DbmDistrict.ZoneId == zoneId)
            : role.IsZoneDSM == 1 ? dealers.Where(d => d.SalesDistrict.ZoneId == zoneId)
            : dealers.Where(d => d.SalesDistrictId == districtId);
    }

    /// <summary>
    /// Adds or updates (found by Auth0 id or e-mail) the account of an uploaded user: names, Auth0 id, zone and district
    /// (added when missing), and its roles and business units replaced by the uploaded ones. A new account is active.
    /// </summary>
    public async Task UpsertUserAccountAsync(UpsertUserAccountModel model, CancellationToken cancellationToken)
    {
        var zoneId = await UploadMerge.ZoneIdAsync(Context, model.ZoneName, cancellationToken);
        var districtId = await UploadMerge.DistrictIdAsync(Context, zoneId, model.DistrictName, cancellationToken);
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

        UploadMerge.Replace(account.UserAccountRoles, [model.RoleId], r => r.RoleId, id => new UserAccountRole { RoleId = id });
        UploadMerge.Replace(account.UserAccountBusinessUnits, UploadMerge.BusinessUnitIds(model.BusinessUnits),
            b => b.BusinessUnitId, id => new UserAccountBusinessUnit { BusinessUnitId = id });

        await Context.SaveChangesAsync(cancellationToken);
    }
}
