/*
 * Defines ZoneByType, a zone paired with a manager type, and the shared logic for an evaluation
 * type multi-select. The picker offers every EvaluationTypes entry sorted by name and labels each
 * with " Evaluations" appended. Its summary text lists selected labels alphabetically, or shows
 * the placeholder when none or all types are selected. A change is stored in SelectedTypes and
 * then raised through SelectedTypesChanged.
 */
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class ZoneByType
    {
        public ZoneViewModel Zone { get; }
        public ManagerType Type { get; }
        public ZoneByType(ZoneViewModel zone, ManagerType type)
        {
            Zone = zone;
            Type = type;
        }
        public override bool Equals(object? obj)
        {
            // Two pairs are equal when their zones share an Id and their manager types match, even
            // if the zone objects differ.
            return obj is ZoneByType other &&
                   other.Zone.Id == Zone.Id &&
                   other.Type == Type;
        }
        public override int GetHashCode()
        {
            return Zone.GetHashCode() + Type.GetHashCode();
        }
    }

    public abstract class EvaluationTypePickerBase : ComponentBase
    {
        [Parameter] public IEnumerable<EvaluationTypes> SelectedTypes { get; set; } = new List<EvaluationTypes>();
        [Parameter] public EventCallback<IEnumerable<EvaluationTypes>> SelectedTypesChanged { get; set; }

        protected IEnumerable<EvaluationTypes> _availableTypes = EvaluationTypes.List.OrderBy(x => x.Name);
        protected virtual string _placeholder { get; } = "SHOW ALL TYPES";

        /// <summary>
        /// Example: a type whose Name is "X" is shown as "X Evaluations".
        /// </summary>
        protected string GetDisplayText(EvaluationTypes type) => type.Name + " Evaluations";

        protected string GetTypesMultiSelectText() => GetTypesMultiSelectText(SelectedTypes.Select(GetDisplayText).ToList());
        protected string GetTypesMultiSelectText(List<string> selectedTypeNames)
        {
            // Example: with four available types, one or two selected labels are sorted and
            // comma-joined, while zero or four give the placeholder.
            if (!selectedTypeNames.Any() || selectedTypeNames.Count >= _availableTypes.Count())
            {
                return _placeholder;
            }
            return string.Join(", ", selectedTypeNames.OrderBy(x => x));
        }

        protected Task SelectedTypesChangedInternal(IEnumerable<EvaluationTypes> selectedTypes)
        {
            this.SelectedTypes = selectedTypes;
            return this.SelectedTypesChanged.InvokeAsync(this.SelectedTypes);
        }
    }
}
