/*
 * Parameter surface of a single-select evaluation type picker: SelectedEvaluationType and its
 * Changed callback form a two-way binding, while GetEvaluationTypes decides the option list.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Lorneren.DealerEval.Enums;
using Lorneren.DealerEval.Web.Shared.Utilities;

namespace Lorneren.DealerEval.Web.Shared.Components.EvaluationTypePicker
{
    public partial class EvaluationTypePicker
    {
        /// <summary>
        /// A non-nullable enum, so an unset value is the enum value 0 rather than null.
        /// </summary>
        [Parameter]
        public EvaluationType SelectedEvaluationType { get; set; }

        [Parameter]
        public EventCallback<EvaluationType> SelectedEvaluationTypeChanged { get; set; }

        /// <summary>
        /// Unlike the multi-select pickers, its context is the list of offered types, not the
        /// selection.
        /// </summary>
        [Parameter]
        public RenderFragment<IEnumerable<EvaluationType>> ChildContent { get; set; }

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
        public IEnumerable<EvaluationType> EvaluationTypes { get; set; }

        /// <summary>
        /// Returns EvaluationTypes whenever it is non-null, empty included; only null yields
        /// EvaluationTypeUtil.Values.
        /// </summary>
        public IEnumerable<EvaluationType> GetEvaluationTypes()
        {
            if (EvaluationTypes is not null) return EvaluationTypes;

            return EvaluationTypeUtil.Values;
        }
    }
}
