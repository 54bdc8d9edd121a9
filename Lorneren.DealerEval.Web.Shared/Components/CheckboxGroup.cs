/*
 * Coordinates child checkbox items that toggle membership in one shared selection list, optionally
 * headed by a "select all" checkbox. The group cascades itself to its ChildContent; items join and
 * leave through RegisterItem and UnregisterItem, and selection changes arrive through SelectValue
 * and UnselectValue. Every value is identified by a string key from CompareStringFunc, falling
 * back to DisplayTextFunc, so values with equal keys count as one. Each change replaces
 * SelectedValues with a new list and raises SelectedValuesChanged for two-way binding, and
 * ToggleSelectAll pushes the result back to every item through Select or Unselect.
 */
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class CheckboxGroup<T> : ComponentBase
    {
        [Parameter] public IEnumerable<T> SelectedValues { get; set; } = new List<T>();
        [Parameter] public EventCallback<IEnumerable<T>> SelectedValuesChanged { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public Func<T, string> DisplayTextFunc { get; set; } = v => v?.ToString() ?? String.Empty;
        /// <summary>
        /// Returning null by default makes GetKey fall back to the display text, so two values that
        /// display identically are treated as the same item unless a compare string is supplied.
        /// </summary>
        [Parameter] public Func<T, string?> CompareStringFunc { get; set; } = v => null;
        [Parameter] public bool IncludeSelectAll { get; set; } = true;
        [Parameter] public string SelectAllText { get; set; } = "Select All";

        [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private IDialogService DialogService { get; set; } = default!;
        [Inject] private NavigationManager NavigationManager { get; set; } = default!;

        /// <summary>
        /// Set true only when the selected count reaches the registered count or the user ticks the
        /// box, and cleared on any removal.
        /// </summary>
        private bool _selectAllChecked { get; set; } = false;
        /// <summary>
        /// Registered items keyed by GetKey; registering a second item whose key already exists is
        /// ignored.
        /// </summary>
        private Dictionary<string, CheckboxGroupItem<T>> _allItems { get; set; } = new Dictionary<string, CheckboxGroupItem<T>>();

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent(0, typeof(MudBlazor.MudStack));
            __builder.AddComponentParameter(1, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(1));
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                if (IncludeSelectAll)
                {
                    __builder2.OpenComponent(3, typeof(MudBlazor.MudCheckBox<bool>));
                    __builder2.AddComponentParameter(4, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Color.Primary));
                    __builder2.AddComponentParameter(5, "Dense", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                    __builder2.AddComponentParameter(6, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(SelectAllText));
                    __builder2.AddComponentParameter(7, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_selectAllChecked));
                    // Ticking or clearing the select-all box goes straight to ToggleSelectAll,
                    // which rewrites the whole selection.
                    __builder2.AddComponentParameter(8, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, new Func<bool, Task>(ToggleSelectAll))));
                    __builder2.CloseComponent();
                }
                __builder2.OpenComponent<CascadingValue<CheckboxGroup<T>>>(9);
                __builder2.AddComponentParameter(10, "Value", (object)this);
                // IsFixed tells Blazor this cascaded instance never changes, so descendants are
                // not re-notified each time the group re-renders.
                __builder2.AddComponentParameter(11, "IsFixed", (object)true);
                __builder2.AddComponentParameter(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    __builder3.AddContent(13, ChildContent);
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        public Task SelectValue(T value)
        {
            var key = GetKey(value);
            // Membership is compared by key, not by equality; a value whose key is already
            // selected is ignored and no change event is raised.
            if (!SelectedValues.Select(GetKey).Contains(key))
            {
                var list = SelectedValues.ToList();
                list.Add(value);
                SelectedValues = list;

                // Example: with 3 registered items and 2 selected, selecting the third gives 3 ==
                // 3 and the select-all box becomes checked.
                if (IncludeSelectAll && SelectedValues.Count() == _allItems.Count())
                {
                    _selectAllChecked = true;
                }

                return SelectedValuesChanged.InvokeAsync(SelectedValues);
            }
            return Task.CompletedTask;
        }

        public Task UnselectValue(T value)
        {
            // Select-all is cleared only when a value was actually removed; unselecting something
            // not in the list raises nothing.
            if (TryRemoveSelectedValue(value))
            {
                if (IncludeSelectAll)
                {
                    _selectAllChecked = false;
                }
                return SelectedValuesChanged.InvokeAsync(SelectedValues);
            }
            return Task.CompletedTask;
        }

        private bool TryRemoveSelectedValue(T value)
        {
            var key = GetKey(value);
            // Pairs each selected value with its position so the match can be removed by index;
            // SingleOrDefault throws if two selected values share the key.
            var indexedValue = SelectedValues
                .Select((x, i) => new { Value = x, Index = i })
                .Where(x => GetKey(x.Value) == key)
                .SingleOrDefault();
            // The anonymous pair is a reference type, so null here means no selected value had the
            // key.
            if (indexedValue is not null)
            {
                var list = SelectedValues.ToList();
                list.RemoveAt(indexedValue.Index);
                SelectedValues = list;
                return true;
            }
            return false;
        }

        public void RegisterItem(CheckboxGroupItem<T> item)
        {
            var key = GetKey(item.Value);
            if (!_allItems.ContainsKey(key))
            {
                _allItems.Add(key, item);
                // A new item means "all" is no longer complete, so the whole selection is cleared,
                // every item unselected and SelectedValuesChanged raised; the returned task is not
                // awaited.
                if (IncludeSelectAll && _selectAllChecked)
                {
                    ToggleSelectAll(false);
                }
            }
        }

        public void UnregisterItem(CheckboxGroupItem<T> item)
        {
            var key = GetKey(item.Value);
            if (_allItems.ContainsKey(key))
            {
                _allItems.Remove(key);

                // The item's value also leaves SelectedValues, but no change event is raised from
                // here.
                TryRemoveSelectedValue(item.Value);
            }
        }

        private string GetKey(T value)
        {
            return CompareStringFunc.Invoke(value) ?? DisplayTextFunc.Invoke(value);
        }

        private Task ToggleSelectAll(bool selectAll)
        {
            _selectAllChecked = selectAll;
            if (selectAll)
            {
                // Builds the selection from registered items in dictionary order, then calls
                // Select on each so their checkboxes match the new list.
                SelectedValues = _allItems.Values.Select(x => x.Value).ToList();
                foreach (var item in _allItems)
                {
                    item.Value.Select();
                }
            }
            else
            {
                // Clearing replaces the list with an empty one and unselects every registered
                // item.
                SelectedValues = new List<T>();
                UnselectAll();
            }
            return SelectedValuesChanged.InvokeAsync(SelectedValues);
        }

        private void UnselectAll()
        {
            foreach (var item in _allItems)
            {
                item.Value.Unselect();
            }
        }
    }
}
