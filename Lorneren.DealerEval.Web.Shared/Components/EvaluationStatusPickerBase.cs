/*
 * Shared logic for a status multi-select that offers EvaluationStatuses.ListForEvaluation sorted
 * by name, optionally without InProcess. The summary text joins the chosen names alphabetically,
 * or shows the placeholder when none or every offered status is selected. A change is stored in
 * SelectedStatuses before being raised through SelectedStatusesChanged for two-way binding.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public abstract class EvaluationStatusPickerBase : ComponentBase
    {
        [Parameter] public IEnumerable<EvaluationStatuses> SelectedStatuses { get; set; } = new List<EvaluationStatuses>();
        [Parameter] public EventCallback<IEnumerable<EvaluationStatuses>> SelectedStatusesChanged { get; set; }
        [Parameter] public bool IncludeInProcess { get; set; } = true;

        protected IEnumerable<EvaluationStatuses> _availableStatuses = EvaluationStatuses.ListForEvaluation.OrderBy(x => x.Name);
        protected virtual string _placeholder { get; } = "SHOW ALL STATUSES";

        override protected void OnInitialized()
        {
            // The filter runs once at initialization and compares by Value; changing
            // IncludeInProcess later does not rebuild the list.
            if (!IncludeInProcess)
            {
                _availableStatuses = _availableStatuses.Where(x => x.Value != EvaluationStatuses.InProcess.Value).ToList();
            }
        }

        protected string GetDisplayText(EvaluationStatuses status) => status.Name;

        protected string GetStatusesMultiSelectText() => GetStatusesMultiSelectText(SelectedStatuses.Select(GetDisplayText).ToList());
        protected string GetStatusesMultiSelectText(List<string> selectedStatusNames)
        {
            // Example: with five offered statuses, choosing two shows both names sorted and
            // comma-separated, while choosing zero or five shows the placeholder.
            if (!selectedStatusNames.Any() || selectedStatusNames.Count >= _availableStatuses.Count())
            {
                return _placeholder;
            }
            return string.Join(", ", selectedStatusNames.OrderBy(x => x));
        }

        protected Task SelectedStatusesChangedInternal(IEnumerable<EvaluationStatuses> selectedStatuses)
        {
            this.SelectedStatuses = selectedStatuses;
            return this.SelectedStatusesChanged.InvokeAsync(this.SelectedStatuses);
        }
    }
}
