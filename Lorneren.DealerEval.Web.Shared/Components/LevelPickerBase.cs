/*
 * Shared logic for a dealer-level multi-select over levels 1 through 5, each labelled "Level
 * {Name} Dealers". Choosing none or all five shows the placeholder text. When all five are chosen,
 * the change is reported as an empty array, so consumers see "all levels" and "no levels" alike.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public abstract class LevelPickerBase : ComponentBase
    {
        [Parameter] public IEnumerable<Levels> SelectedLevels { get; set; } = new List<Levels>();
        [Parameter] public EventCallback<IEnumerable<Levels>> SelectedLevelsChanged { get; set; }
        /// <summary>
        /// Looks up Levels.FromValue for values 1 to 5, so exactly five levels are offered.
        /// </summary>
        protected readonly List<Levels> _availableLevels = Enumerable.Range(1, 5).Select(i => Levels.FromValue(i)).ToList();
        protected virtual string _placeholder { get; } = "SHOW ALL LEVELS";

        protected string GetLevelDisplayText(Levels level) => $"Level {level.Name} Dealers";
        protected string GetLevelsMultiSelectText() => GetLevelsMultiSelectText(SelectedLevels.Select(GetLevelDisplayText).ToList());
        protected string GetLevelsMultiSelectText(List<string> selectedLevelTexts)
        {
            if (!selectedLevelTexts.Any() || selectedLevelTexts.Count >= _availableLevels.Count())
            {
                return _placeholder;
            }
            // Labels are joined in selection order here, without sorting.
            return string.Join(", ", selectedLevelTexts);
        }

        protected Task SelectedLevelsChangedInternal(IEnumerable<Levels> selectedLevels)
        {
            this.SelectedLevels = selectedLevels;
            // Example: with all 5 selected, SelectedLevels keeps the five locally but the callback
            // receives an empty array; with 3 selected it receives those three.
            var returnLevels = selectedLevels.Count() == _availableLevels.Count() ? Enumerable.Empty<Levels>() : selectedLevels;
            return this.SelectedLevelsChanged.InvokeAsync(returnLevels.ToArray());
        }
    }

}
