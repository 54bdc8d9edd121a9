/*
 * Shared logic for a state multi-select over every USStateOrTerritory.GetAll() entry, each shown
 * by its abbreviation. The summary lists selected abbreviations alphabetically, or shows the
 * placeholder when none or all are selected. A change is stored in SelectedStates before being
 * raised through SelectedStatesChanged.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public abstract class StatePickerBase : ComponentBase
    {
        [Parameter] public IEnumerable<USStateOrTerritory> SelectedStates { get; set; } = new List<USStateOrTerritory>();
        [Parameter] public EventCallback<IEnumerable<USStateOrTerritory>> SelectedStatesChanged { get; set; }
        /// <summary>
        /// Read once when the component instance is created.
        /// </summary>
        protected IEnumerable<USStateOrTerritory> _availableStates { get; } = USStateOrTerritory.GetAll();
        protected virtual string _placeholder { get; } = "SHOW ALL STATES";

        protected string GetDisplayText(USStateOrTerritory state) => state.Abbreviation;
        protected string GetMultiSelectText() => GetMultiSelectText(SelectedStates.Select(GetDisplayText).ToList());
        protected string GetMultiSelectText(List<string> selectedStates)
        {
            // Example: selecting two states shows their abbreviations sorted and comma-separated.
            if (selectedStates.Count <= 0 || selectedStates.Count >= _availableStates.Count())
            {
                return _placeholder;
            }
            return string.Join(", ", selectedStates.OrderBy(x => x));
        }

        protected Task SelectedStatesChangedInternal(IEnumerable<USStateOrTerritory> selectedValues)
        {
            SelectedStates = selectedValues;
            return SelectedStatesChanged.InvokeAsync(this.SelectedStates);
        }
    }
}
