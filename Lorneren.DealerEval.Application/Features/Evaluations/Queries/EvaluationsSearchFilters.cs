/*
 * Holds the search criteria for evaluation lists: a free-text string, an optional completed-date
 * window in UTC, an optional business unit, and several lists of ids, levels or state names. The
 * custom CSV report passes it through its query.
 */
namespace Lorneren.DealerEval.Application.Features.Evaluations.Queries;

public record EvaluationsSearchFilters
{
    public string? SearchString { get; set; }
    public DateTime? MinimumEvaluationDateTimeUtc { get; set; }
    public DateTime? MaximumEvaluationDateTimeUtc { get; set; }
    
    /// <summary>
    /// Every list starts empty rather than null, so callers can add to or read any list without
    /// first checking for null.
    /// </summary>
    public List<int> SalesStatusIds { get; set; } = new();
    public List<int> DbmStatusIds { get; set; } = new();
    public List<int> EvaluationTypeIds { get; set; } = new();
    public List<int> DealerIds { get; set; } = new();
    public List<int> DealerLevels { get; set; } = new();
    public List<int> SalesZoneIds { get; set; } = new();
    public List<int> DbmZoneIds { get; set; } = new();
    public List<int> SalesDistrictIds { get; set; } = new();
    public List<int> DbmDistrictIds { get; set; } = new();
    public int? BusinessUnitId { get; set; }
    public List<string> States { get; set; } = new();
}
