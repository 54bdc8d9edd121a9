/*
 * Builds Entity Framework Core query pieces for evaluation searches: eager-loading includes and
 * filter predicates, for both full Evaluation entities and MostRecentStatusEvaluation rows. Each
 * public overload hands the shared work to a private generic helper constrained to IEvaluation,
 * then adds its type-specific part. Callers chain these onto an IQueryable before executing it,
 * and every filter narrows the query further, so all active criteria must hold. The status filters
 * differ by type: Evaluation works out its current status from its history, while
 * MostRecentStatusEvaluation reads it directly.
 */
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Evaluations;

public static class EvaluationQueryableExtensions
{
    public static IQueryable<Evaluation> ApplyEvaluationViewModelIncludes(this IQueryable<Evaluation> query)
    {
        // Status histories are loaded only for Evaluation; the MostRecentStatusEvaluation overload
        // gets just the shared includes.
        query = query.Include(e => e.EvaluationStatusHistories);
        query = query.BaseApplyIncludes();

        return query;
    }

    public static IQueryable<MostRecentStatusEvaluation> ApplyEvaluationViewModelIncludes(this IQueryable<MostRecentStatusEvaluation> query)
    {        
        query = query.BaseApplyIncludes();

        return query;
    }

    private static IQueryable<T> BaseApplyIncludes<T>(this IQueryable<T> query) where T : class, IEvaluation
    {        
        // Dealer is included twice because each ThenInclude chain follows one path, so the second
        // chain is needed to load DbmDistrict and its Zone beside SalesDistrict and its Zone.
        return query
            .Include(e => e.CreatedByUserAccount)
            .Include(e => e.Dealer)
                .ThenInclude(d => d.SalesDistrict)
                .ThenInclude(d => d.Zone)
            .Include(u => u.Dealer)
                .ThenInclude(d => d.DbmDistrict)
                .ThenInclude(d => d.Zone);
    }

    public static IQueryable<Evaluation> FilterQuery(this IQueryable<Evaluation> query, EvaluationsSearchFilters filters)
    {
        query = query.BaseFilterQuery(filters);

        // A status filter only constrains evaluations of its own type, so non-DSM evaluations pass
        // here whatever their status. The current status is the history entry with the latest
        // CreatedDateUtc. For example, a DSM evaluation with an earlier status 1 and a later
        // status 3 is kept for SalesStatusIds {3} and dropped for {1}.
        if (filters.SalesStatusIds.Any())
        {
            query = query.Where(e => (e.EvaluationType.EvaluationTypeId != EvaluationTypes.DSM.Value) || filters.SalesStatusIds.Contains(e.EvaluationStatusHistories.OrderBy(h => h.CreatedDateUtc).Last().EvaluationStatusId));
        }
        
        if (filters.DbmStatusIds.Any())
        {
            query = query.Where(e => (e.EvaluationType.EvaluationTypeId != EvaluationTypes.DBM.Value) || filters.DbmStatusIds.Contains(e.EvaluationStatusHistories.OrderBy(h => h.CreatedDateUtc).Last().EvaluationStatusId));
        }

        return query;
    }

    public static IQueryable<MostRecentStatusEvaluation> FilterQuery(this IQueryable<MostRecentStatusEvaluation> query, EvaluationsSearchFilters filters)
    {        
        query = query.BaseFilterQuery(filters);

        if (filters.SalesStatusIds.Any())
        {
            // This applies the same type-scoped rule as the Evaluation overload, but tests the
            // row's own EvaluationStatusId instead of ordering histories.
            query = query.Where(e => (e.EvaluationType.EvaluationTypeId != EvaluationTypes.DSM.Value) || filters.SalesStatusIds.Contains(e.EvaluationStatusId));
        }

        if (filters.DbmStatusIds.Any())
        {
            query = query.Where(e => (e.EvaluationType.EvaluationTypeId != EvaluationTypes.DBM.Value) || filters.DbmStatusIds.Contains(e.EvaluationStatusId));
        }

        return query;
    }

    private static IQueryable<T> BaseFilterQuery<T>(this IQueryable<T> query, EvaluationsSearchFilters filters) where T : IEvaluation
    {
        // The search text is trimmed and lowercased once, and dealer fields are lowercased in the
        // query, so the match is a case-insensitive substring. For example, " ab1 " matches dealer
        // number "AB123".
        var dealerNameOrNumber = filters.SearchString?.Trim()?.ToLower();

        if (!string.IsNullOrWhiteSpace(dealerNameOrNumber))
        {
            query = query.Where(e => e.Dealer.DealerName.Trim().ToLower().Contains(dealerNameOrNumber) || e.Dealer.DealerNumber.Trim().ToLower().Contains(dealerNameOrNumber));
        }

        if (filters.MinimumEvaluationDateTimeUtc.HasValue)
        {
            // Both date bounds are inclusive and test CompletedDateUtc.
            query = query.Where(e => e.CompletedDateUtc >= filters.MinimumEvaluationDateTimeUtc!.Value);
        }

        if (filters.MaximumEvaluationDateTimeUtc.HasValue)
        {
            query = query.Where(e => e.CompletedDateUtc <= filters.MaximumEvaluationDateTimeUtc!.Value);
        }

        if (filters.EvaluationTypeIds.Any())
        {
            query = query.Where(e => filters.EvaluationTypeIds.Contains(e.EvaluationTypeId));
        }

        if (filters.DealerIds.Any())
        {
            query = query.Where(e => filters.DealerIds.Contains(e.Dealer.DealerId));
        }

        if (filters.DealerLevels.Any())
        {
            // A dealer with a null Level counts as level 0, so putting 0 in DealerLevels also
            // matches dealers that have no level.
            query = query.Where(e => filters.DealerLevels.Contains(e.Dealer.Level ?? 0));
        }

        if (filters.SalesZoneIds.Any())
        {
            // Sales zones are reached through the dealer's sales district and DBM zones through
            // its DBM district.
            query = query.Where(e => filters.SalesZoneIds.Contains(e.Dealer.SalesDistrict!.ZoneId));
        }

        if (filters.DbmZoneIds.Any())
        {
            query = query.Where(e => filters.DbmZoneIds.Contains(e.Dealer.DbmDistrict!.ZoneId));
        }

        if (filters.BusinessUnitId is not null)
        {
            query = query.Where(e => e.QuestionnaireBusinessUnitId == filters.BusinessUnitId!.Value);
        }


        if (filters.States.Any())
        {
            query = query.Where(e => filters.States.Contains(e.Dealer.State));
        }

        if (filters.BusinessUnitId is not null)
        {
            query = query.Where(e => e.QuestionnaireBusinessUnitId == filters.BusinessUnitId!.Value);
        }

        return query;
    }
}
