/*
 * Parameter surface of a single-select state picker: SelectedState and SelectedStateChanged allow
 * two-way binding, and GetStates decides the offered states.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Lorneren.DealerEval.Enums;
using Lorneren.DealerEval.Web.Shared.Utilities;

namespace Lorneren.DealerEval.Web.Shared.Components.StatePicker
{
    public partial class StatePicker
    {
        /// <summary>
        /// Non-nullable, so an unset value is the enum value 0 rather than null.
        /// </summary>
        [Parameter]
        public State SelectedState { get; set; }

        [Parameter]
        public EventCallback<State> SelectedStateChanged { get; set; }

        /// <summary>
        /// Its context is the list of offered states.
        /// </summary>
        [Parameter]
        public RenderFragment<IEnumerable<State>> ChildContent { get; set; }

        [Parameter]
        public Color? Color { get; set; }

        [Parameter]
        public bool FullWidth { get; set; }

        [Parameter]
        public bool Dense { get; set; }

        [Parameter]
        public int? Margin { get; set; }

        [Parameter]
        public int? Padding { get; set; }

        [Parameter]
        public bool Required { get; set; }

        [Parameter]
        public string RequiredError { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public string Label { get; set; }

        [Parameter]
        public string HelperText { get; set; }

        [Parameter]
        public IEnumerable<State> States { get; set; }

        /// <summary>
        /// Returns States as given whenever it is non-null, even an empty list; only null falls
        /// back to StateUtil.Values.
        /// </summary>
        public IEnumerable<State> GetStates()
        {
            if (States is not null) return States;

            return StateUtil.Values;
        }
    }

}
