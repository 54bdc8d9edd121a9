/*
 * Loads dealers from uploaded rows, keeps one DealerDetail summary row per dealer derived from its
 * evaluations, and serves the dealer list the app syncs. The batch merge stages the rows, resolves
 * zone and district codes through UploadMerge, updates or adds Dealers and their business units,
 * and saves. It then hands the touched dealer ids to MergeDealerDetailAsync, which deletes and
 * rewrites their detail rows inside its own transaction or the caller's. The sync list joins the
 * DealerLists view to the dealers that UserAccountRepository.VisibleDealers allows for the
 * account's role, zone, district and business units. Every method works on the Context inherited
 * from Repository.
 */
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

public class DealerRepository(DealerEvalServerContext context, TimeProvider timeProvider)
    : Repository<Dealer>(context, timeProvider), IDealerRepository
{
    /// <summary>
    /// Stages the uploaded rows (DealerUploads), then merges them by dealer number into Dealers and their business units,
    /// adding the zones and districts that "Sales Z/D" and "DBM Z/D" name (zone letter, then district) when missing;
    /// rows without both are left staged only. Then recomputes the merged dealers' details.
    /// </summary>
    public async Task BatchUploadAndMergeDealersAsync(Guid sessionId, IEnumerable<DealerUpload> dealers, CancellationToken cancellationToken)
    {
        // The rows are materialized once, so the same objects are staged, scanned for codes and
        // merged. The first save stores every staged row, including rows that are skipped later.
        var rows = dealers.ToList();
        Context.DealerUploads.AddRange(rows);
        await Context.SaveChangesAsync(cancellationToken);

        // Each distinct trimmed code maps to a district id, or to null when it is shorter than two
        // characters. For example, "A12" looks up zone "A" and then district "12" within that
        // zone's id. An empty code becomes "" and maps to null.
        var districtIds = new Dictionary<string, int?>();
        foreach (var code in rows.SelectMany(r => new[] { r.SalesZoneDistrict, r.DbmZoneDistrict }).OfType<string>().Select(c => c.Trim()).Distinct())
        {
            districtIds[code] = code.Length < 2 ? null
                : await UploadMerge.DistrictIdAsync(Context, await UploadMerge.ZoneIdAsync(Context, code[..1], cancellationToken), code[1..], cancellationToken);
        }

        // A single query loads the existing dealers with these numbers, tracked and with their
        // business units, so the loop edits them in place. New dealers are added to the same
        // dictionary. When a number repeats in the upload, both rows update one dealer and the
        // last merged row wins.
        var numbers = rows.Select(r => r.DealerNumber).ToList();
        var merged = await Context.Dealers.AsTracking().Include(d => d.DealerBusinessUnits)
            .Where(d => numbers.Contains(d.DealerNumber!)).ToDictionaryAsync(d => d.DealerNumber!, cancellationToken);
        foreach (var row in rows)
        {
            // A row is merged only when both of its codes resolved to an id. A null, blank,
            // one-character or unresolved code finds no entry or finds null, and the row stays
            // staged only.
            if (districtIds.GetValueOrDefault(row.SalesZoneDistrict?.Trim() ?? "") is not { } salesDistrictId
                || districtIds.GetValueOrDefault(row.DbmZoneDistrict?.Trim() ?? "") is not { } dbmDistrictId)
            {
                continue;
            }

            if (!merged.TryGetValue(row.DealerNumber, out var dealer))
            {
                // A new dealer starts with an empty large photo URL. The DealerId that is later
                // handed to MergeDealerDetailAsync is read only after the save at the end.
                dealer = Context.Dealers.Add(new Dealer { DealerNumber = row.DealerNumber, PhotoLargeUrl = string.Empty }).Entity;
                merged[row.DealerNumber] = dealer;
            }

            dealer.SalesDistrictId = salesDistrictId;
            dealer.DbmDistrictId = dbmDistrictId;
            // Nullable upload text becomes an empty string for name, address, city, state and
            // postal code. Url, principal, email and phone keep their nulls.
            dealer.DealerName = row.DealerName ?? string.Empty;
            dealer.Level = row.Level;
            dealer.Address = row.Address ?? string.Empty;
            dealer.City = row.City ?? string.Empty;
            dealer.State = row.State ?? string.Empty;
            dealer.PostalCode = row.PostalCode ?? string.Empty;
            dealer.Url = row.Url;
            dealer.PrincipalName = row.PrincipalName;
            dealer.EmailAddress = row.EmailAddress;
            dealer.PhoneNumber = row.PhoneNumber;
            dealer.UpdatedDateUtc = timeProvider.GetUtcNow().UtcDateTime;

            // The dealer's business units are brought in line with the ids parsed from the row's
            // BusinessUnits text. The two lambdas give the key to match on and build a
            // DealerBusinessUnit for an id.
            UploadMerge.Replace(dealer.DealerBusinessUnits, UploadMerge.BusinessUnitIds(row.BusinessUnits),
                u => u.BusinessUnitId, id => new DealerBusinessUnit { BusinessUnitId = id });
        }

        // Saving before the details step writes the dealers so that step can read them. The
        // details step covers every dealer this upload added or updated, and it does so only once
        // even when numbers repeat.
        await Context.SaveChangesAsync(cancellationToken);
        await MergeDealerDetailAsync(merged.Values.Select(d => d.DealerId).ToList(), cancellationToken);
    }

    /// <summary>
    /// Rewrites the DealerDetail rows of the given dealers (null or empty: all) from each dealer's most recent DBM and DSM
    /// evaluations (by completed date) and their current statuses. A dealer without evaluations of a type is No Records for it;
    /// the dealer's own status is Not Compliant when either is, else the status of the more recent evaluation.
    /// </summary>
    public async Task MergeDealerDetailAsync(IEnumerable<int> dealerIds, CancellationToken cancellationToken)
    {
        // Null and empty both mean every dealer. The flag short-circuits the Contains filter in
        // each query and in the delete.
        var ids = dealerIds?.ToList() ?? [];
        var all = ids.Count == 0;
        var dealers = await Context.Dealers.Where(d => all || ids.Contains(d.DealerId)).Select(d => d.DealerId).ToListAsync(cancellationToken);
        // The view rows are sorted in memory, newest completed date first with ties broken by
        // newest created date, and grouped by dealer and type. The first row of each group is
        // therefore the latest; for example, DBM rows completed on day 5 and day 9 make the day-9
        // row latestDbm.
        var evaluations = (await Context.MostRecentStatusEvaluations.Where(e => all || ids.Contains(e.DealerId)).ToListAsync(cancellationToken))
            .OrderByDescending(e => e.CompletedDateUtc).ThenByDescending(e => e.CreatedDateUtc)
            .ToLookup(e => (e.DealerId, e.EvaluationTypeId));
        // One timestamp is shared by every rewritten row.
        var updated = timeProvider.GetUtcNow().UtcDateTime;
        var details = dealers.Select(dealerId =>
        {
            var dbm = evaluations[(dealerId, EvaluationTypes.DBM.Value)].ToList();
            var dsm = evaluations[(dealerId, EvaluationTypes.DSM.Value)].ToList();
            var (latestDbm, latestDsm) = (dbm.FirstOrDefault(), dsm.FirstOrDefault());
            // A type with no evaluations gets status NoRecords, and its Latest fields stay null.
            var dbmStatus = latestDbm?.EvaluationStatusId ?? EvaluationStatuses.NoRecords.Value;
            var dsmStatus = latestDsm?.EvaluationStatusId ?? EvaluationStatuses.NoRecords.Value;
            // The dealer's status is compared across both types by completed date only, and a tie
            // keeps the DBM row. For example, DBM Compliant on day 9 and DSM Override on day 4
            // give the dealer Compliant, unless either type's latest is Not Compliant.
            var mostRecent = dbm.Concat(dsm).MaxBy(e => e.CompletedDateUtc);
            return new DealerDetail
            {
                DealerId = dealerId,
                LatestDbmEvaluationId = latestDbm?.EvaluationId,
                LatestDbmEvaluationStatusDateUtc = latestDbm?.LastEvaluationStatusDateUtc,
                LatestDbmCompletedDateUtc = latestDbm?.CompletedDateUtc,
                LatestDbmEvaluationStatusId = latestDbm?.EvaluationStatusId,
                LatestNotCompliantDbmEvaluationDateUtc = LatestCompletedDate(dbm, EvaluationStatuses.NotCompliant),
                LatestCompliantDbmEvaluationDateUtc = LatestCompletedDate(dbm, EvaluationStatuses.Compliant, EvaluationStatuses.Override),
                LatestDsmEvaluationId = latestDsm?.EvaluationId,
                LatestDsmEvaluationStatusDateUtc = latestDsm?.LastEvaluationStatusDateUtc,
                LatestDsmCompletedDateUtc = latestDsm?.CompletedDateUtc,
                LatestDsmEvaluationStatusId = latestDsm?.EvaluationStatusId,
                LatestNotCompliantDsmEvaluationDateUtc = LatestCompletedDate(dsm, EvaluationStatuses.NotCompliant),
                LatestCompliantDsmEvaluationDateUtc = LatestCompletedDate(dsm, EvaluationStatuses.Compliant, EvaluationStatuses.Override),
                DbmComplianceStatusId = dbmStatus,
                DsmComplianceStatusId = dsmStatus,
                DealerComplianceStatusId = dbmStatus == EvaluationStatuses.NotCompliant || dsmStatus == EvaluationStatuses.NotCompliant
                    ? EvaluationStatuses.NotCompliant.Value
                    : mostRecent?.EvaluationStatusId ?? EvaluationStatuses.NoRecords.Value,
                IsDbmCompliant = dbmStatus == EvaluationStatuses.Compliant || dbmStatus == EvaluationStatuses.Override,
                IsDsmCompliant = dsmStatus == EvaluationStatuses.Compliant || dsmStatus == EvaluationStatuses.Override,
                UpdatedDateUtc = updated,
            };
        }).ToList();

        // A transaction is opened only when none is active, so a caller's transaction also covers
        // the delete and the inserts. When this method owns the transaction, await using rolls it
        // back on any failure before the commit, so the delete is not kept without the new rows.
        await using var transaction = Context.Database.CurrentTransaction is null
            ? await Context.Database.BeginTransactionAsync(cancellationToken)
            : null;
        // ExecuteDeleteAsync runs directly in the database and bypasses the change tracker. That
        // is why it runs before the new rows are added and saved.
        await Context.DealerDetails.Where(d => all || ids.Contains(d.DealerId)).ExecuteDeleteAsync(cancellationToken);
        Context.DealerDetails.AddRange(details);
        await Context.SaveChangesAsync(cancellationToken);
        // Detaching the inserted rows lets a later call on the same context add fresh DealerDetail
        // objects for the same DealerId without a tracking conflict.
        details.ForEach(d => Context.Entry(d).State = EntityState.Detached);
        if (transaction is not null)
        {
            await transaction.CommitAsync(cancellationToken);
        }
    }

    /// <summary>
    /// What the dealer app keeps of the dealers the account may see (as GetUserAccountDetailByAuth0Id lists them: of its business
    /// units, all for corporate and national DSM, the DBM zone's for a DBM, the sales zone's or district's for a zone or district DSM):
    /// those changed since the last sync or not yet on the device; the small photo's content only when asked for.
    /// </summary>
    public async Task<IList<DealerListForSyncItem>> GetDealerListForSyncAsync(int userAccountId, DealerSyncRequest request, CancellationToken cancellationToken)
    {
        // FirstAsync throws when no account has this id.
        var account = await Context.UserAccounts.Where(u => u.UserAccountId == userAccountId)
            .Select(u => new { u.ZoneId, u.DistrictId, BusinessUnitIds = u.UserAccountBusinessUnits.Select(b => b.BusinessUnitId).ToList() })
            .FirstAsync(cancellationToken);
        // role is null when the account has no EffectiveRoles row, and it is passed to
        // VisibleDealers as it is.
        var role = await Context.EffectiveRoles.FirstOrDefaultAsync(r => r.UserAccountId == userAccountId, cancellationToken);

        var dealers = UserAccountRepository.VisibleDealers(Context, role, account.ZoneId, account.DistrictId, account.BusinessUnitIds);

        // Without a LastSyncDateUtc every visible dealer is returned. With one, a dealer is
        // returned when its list row changed after that time or its id is missing from
        // ExistingDealerIds. For example, a last sync at 08:00 with ids 1 and 2 always returns
        // dealer 3, and returns dealer 1 only if it was updated after 08:00.
        var existing = request.ExistingDealerIds?.ToList() ?? [];
        var lastSync = request.LastSyncDateUtc;
        return await (
            from l in Context.DealerLists
            join d in dealers on l.DealerId equals d.DealerId
            where lastSync == null || l.UpdatedDateUtc > lastSync || !existing.Contains(l.DealerId)
            orderby l.DealerName
            select new DealerListForSyncItem
            {
                // Every field except the small photo comes from the view row l. The photo's
                // content, type, name and size come from the joined dealer d and are null unless
                // IncludePhotos is set.
                DealerId = l.DealerId,
                SalesDistrictId = l.SalesDistrictId, SalesDistrictName = l.SalesDistrictName,
                SalesZoneId = l.SalesZoneId, SalesZoneName = l.SalesZoneName,
                DbmDistrictId = l.DbmDistrictId, DbmDistrictName = l.DbmDistrictName,
                DbmZoneId = l.DbmZoneId, DbmZoneName = l.DbmZoneName,
                DealerNumber = l.DealerNumber!, DealerName = l.DealerName, Level = l.Level,
                Address = l.Address, City = l.City, State = l.State, PostalCode = l.PostalCode, Url = l.Url,
                PhotoLargeUrl = l.PhotoLargeUrl, PhotoSmallUrl = l.PhotoSmallUrl,
                PrincipalName = l.PrincipalName, EmailAddress = l.EmailAddress, PhoneNumber = l.PhoneNumber,
                LatestDbmEvaluationId = l.LatestDbmEvaluationId,
                LatestDbmEvaluationStatusDateUtc = l.LatestDbmEvaluationStatusDateUtc,
                LatestDbmCompletedDateUtc = l.LatestDbmCompletedDateUtc,
                LatestDbmEvaluationStatusId = l.LatestDbmEvaluationStatusId,
                LatestNotCompliantDbmEvaluationDateUtc = l.LatestNotCompliantDbmEvaluationDateUtc,
                LatestCompliantDbmEvaluationDateUtc = l.LatestCompliantDbmEvaluationDateUtc,
                LatestDsmEvaluationId = l.LatestDsmEvaluationId,
                LatestDsmEvaluationStatusDateUtc = l.LatestDsmEvaluationStatusDateUtc,
                LatestDsmCompletedDateUtc = l.LatestDsmCompletedDateUtc,
                LatestDsmEvaluationStatusId = l.LatestDsmEvaluationStatusId,
                LatestNotCompliantDsmEvaluationDateUtc = l.LatestNotCompliantDsmEvaluationDateUtc,
                LatestCompliantDsmEvaluationDateUtc = l.LatestCompliantDsmEvaluationDateUtc,
                DealerComplianceStatusId = l.DealerComplianceStatusId,
                DbmComplianceStatusId = l.DbmComplianceStatusId,
                DsmComplianceStatusId = l.DsmComplianceStatusId,
                IsDbmCompliant = l.IsDbmCompliant, IsDsmCompliant = l.IsDsmCompliant,
                DbmDaysToCure = l.DbmDaysToCure, DsmDaysToCure = l.DsmDaysToCure,
                BusinessUnitIds = l.BusinessUnitIds!,
                IsDbmMostRecentEvaluation = l.IsDbmMostRecentEvaluation,
                DbmStatusDisplay = l.DbmStatusDisplay, DsmStatusDisplay = l.DsmStatusDisplay, DealerStatusDisplay = l.DealerStatusDisplay,
                PhotoSmallContent = request.IncludePhotos ? d.PhotoSmallContent : null,
                PhotoSmallContentType = request.IncludePhotos ? d.PhotoSmallContentType : null,
                PhotoSmallFileName = request.IncludePhotos ? d.PhotoSmallFileName : null,
                PhotoSmallSize = request.IncludePhotos ? d.PhotoSmallSize : null,
            }).ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Depends on the list being newest first, as built in MergeDealerDetailAsync. The first
    /// evaluation with any of the given statuses supplies its completed date, and the result is
    /// null when none matches. For example, passing Compliant and Override returns the latest date
    /// of either status.
    /// </summary>
    private static DateTime? LatestCompletedDate(IEnumerable<MostRecentStatusEvaluation> evaluations, params EvaluationStatuses[] statuses) =>
        evaluations.FirstOrDefault(e => statuses.Any(s => s.Value == e.EvaluationStatusId))?.CompletedDateUtc;

    /// <summary>
    /// Removes the session's staged image rows with one database statement, without loading them.
    /// Tracked entities are not updated.
    /// </summary>
    public Task DeleteDealerImageUploadsAsync(Guid sessionId, CancellationToken cancellationToken) =>
        Context.DealerImageUploads.Where(x => x.SessionId == sessionId).ExecuteDeleteAsync(cancellationToken);
}
