/*
 * Holds the selection logic for a picker that chooses evaluation statuses separately for the DBM
 * and DSM types and reports the choice as an EvaluationStatusByType. It builds one option list per
 * type from EvaluationStatuses.ListForEvaluation, ordered by Value, and can drop InProcess once at
 * initialization. On a change, it splits the chosen pairs by type into status ids, turns a full
 * selection into an empty list, stores the result and raises SelectedStatusesByTypeChanged. For
 * the display text, it parses "TYPE Status" strings back into pairs and treats a full set, or an
 * empty set when NoStatusSelectedIsAllForType is set, as "All".
 */
#nullable enable
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter;

public abstract class EvaluationStatusAndTypePickerBase : ComponentBase
{
    protected bool _hideStatusPickerHeaders = true;

    /// <summary>
    /// Section: Input
    /// </summary>
    [Parameter] public EvaluationStatusByType SelectedStatusesByType { get; set; } = new EvaluationStatusByType();
    /// <summary>
    /// When true, AllSelected treats an empty selection for a type as all statuses, so the text
    /// shows "All DBM" or "All DSM".
    /// </summary>
    [Parameter] public bool NoStatusSelectedIsAllForType { get; set; } = true;
    /// <summary>
    /// Read only in OnInitialized, so changing it later does not add or remove InProcess from the
    /// option lists.
    /// </summary>
    [Parameter] public bool IncludeInProcess { get; set; } = true;

    /// <summary>
    /// Section: Output
    /// </summary>
    [Parameter] public EventCallback<EvaluationStatusByType> SelectedStatusesByTypeChanged { get; set; }

    /// <summary>
    /// Section: Inner Logic
    /// </summary>

    protected IEnumerable<EvaluationStatusAndType> _availableDsmStatuses = EvaluationStatuses
    .ListForEvaluation
    .OrderBy(s => s.Value)
    .Select(s => new EvaluationStatusAndType(s, EvaluationTypes.DSM))
    .ToList();
    protected IEnumerable<EvaluationStatusAndType> _availableDbmStatuses = EvaluationStatuses
        .ListForEvaluation
        .OrderBy(s => s.Value)
        .Select(s => new EvaluationStatusAndType(s, EvaluationTypes.DBM))
        .ToList();

    protected override void OnInitialized()
    {
        // Runs once, after the first parameters arrive, and matches by Value rather than by
        // instance.
        if (!IncludeInProcess)
        {
            _availableDsmStatuses = _availableDsmStatuses.Where(x => x.Status.Value != EvaluationStatuses.InProcess.Value).ToList();
            _availableDbmStatuses = _availableDbmStatuses.Where(x => x.Status.Value != EvaluationStatuses.InProcess.Value).ToList();
        }
    }


    protected Task SelectedStatusAndTypesChangedInternal(IEnumerable<EvaluationStatusAndType> evaluationStatusAndTypes)
    {
        var DbmIds = evaluationStatusAndTypes
            .Where(sat => sat.Type == EvaluationTypes.DBM)
            .Select(sat => sat.Status.Value).ToList();

        var DsmIds = evaluationStatusAndTypes
            .Where(sat => sat.Type == EvaluationTypes.DSM)
            .Select(sat => sat.Status.Value).ToList();

        var evalStatusesCount = EvaluationStatuses.ListForEvaluation.Count;
        // If all statuses are already selected, it means 'All'
        var DbmIdsToSend = DbmIds.Count() == evalStatusesCount ? [] : DbmIds;
        var DsmIdsToSend = DsmIds.Count() == evalStatusesCount ? [] : DsmIds;

        var updatedValue = new EvaluationStatusByType{ DbmEvaluationStatusIds = DbmIdsToSend, DsmEvaluationStatusIds = DsmIdsToSend };

        // The local copy is updated before the callback, so this component shows the new value
        // even if the parent does not pass it back.
        SelectedStatusesByType = updatedValue;

        return SelectedStatusesByTypeChanged.InvokeAsync(updatedValue);
    }

    protected string GetSelectedEvalStatusAndTypeMultiSelectText(List<string> selectedValues)
    {
        // Each string in selected values is like "DSM Completed"
        var splitVals = selectedValues.Select(v => v.Split(' '));

        // The first word is the type and the remaining words are joined back with single spaces,
        // so multi-word status names survive the split.
        var combined = splitVals
            .Select(vSplit => new EvaluationStatusAndType(
                EvaluationStatuses.FromName(string.Join(' ', vSplit.Skip(1))),
                EvaluationTypes.FromName(vSplit[0])
            )).ToList();
        var DbmStatuses = combined.Where(sat => sat.Type == EvaluationTypes.DBM).ToList();
        var DsmStatuses = combined.Where(sat => sat.Type == EvaluationTypes.DSM).ToList();

        return GetSelectedEvalStatusAndTypeMultiSelectText(DbmStatuses, DsmStatuses);
    }

    private string GetSelectedEvalStatusAndTypeMultiSelectText(List<EvaluationStatusAndType> selectedDbmStatuses, List<EvaluationStatusAndType> selectedDsmStatuses)
    {
        var isAllDbmSelected = AllSelected(selectedDbmStatuses);
        var isAllDsmSelected = AllSelected(selectedDsmStatuses);

        // When nothing is selected and empty does not mean all, the text is null and is dropped
        // from the join below.
        var dbmText = isAllDbmSelected ? "All DBM" :
            selectedDbmStatuses.Any() ? string.Join(", ", selectedDbmStatuses.Select(sat => GetEvalStatusAndTypeDisplayText(sat))) : null;
        var dsmText = isAllDsmSelected ? "All DSM" :
            selectedDsmStatuses.Any() ? string.Join(", ", selectedDsmStatuses.Select(sat => GetEvalStatusAndTypeDisplayText(sat))) : null;

        // The DSM part comes first, and if both parts are null the result is an empty string.
        var multiSelectText = string.Join(", ", new[] { dsmText, dbmText }.Where(s => s != null));
        return multiSelectText;
    }

    protected bool AllSelected(List<EvaluationStatusAndType> selectedStatuses) => AllSelected(selectedStatuses.Select(x => x.Status.Value));
    protected bool AllSelected(IEnumerable<int> selectedStatuses)
    {
        var evalStatusesCount = EvaluationStatuses.ListForEvaluation.Count;
        // True for a full-length list, or for an empty list when NoStatusSelectedIsAllForType is
        // true.
        return selectedStatuses.Count() == evalStatusesCount
            || (selectedStatuses.Count() == 0 && NoStatusSelectedIsAllForType); // If the user clears the select, default it back to all
    }

    protected string GetEvalStatusAndTypeDisplayText(EvaluationStatusAndType statusAndType) => GetEvalStatusAndTypeDisplayText(statusAndType.Status, statusAndType.Type);
    /// <summary>
    /// Produces the same "TYPE Status" form that the string overload above parses, for example "DSM
    /// Completed".
    /// </summary>
    protected string GetEvalStatusAndTypeDisplayText(EvaluationStatuses status, EvaluationTypes type) => $"{type.Name} {status.Name}";
}
