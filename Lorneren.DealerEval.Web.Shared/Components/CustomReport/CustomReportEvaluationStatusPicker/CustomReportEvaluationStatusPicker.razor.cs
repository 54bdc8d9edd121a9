/*
 * Parameter surface of a multi-select picker for evaluation statuses: the chosen set and its
 * Changed callback support two-way binding, and GetEvaluationStatuses decides which statuses are
 * offered.
 */
using System.Collections.Generic;
using Lorneren.DealerEval.Enums;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Lorneren.DealerEval.Web.Shared.Utilities;

namespace Lorneren.DealerEval.Web.Shared.Components.CustomReport.CustomReportEvaluationStatusPicker
{
    public partial class CustomReportEvaluationStatusPicker
    {
        [Parameter]
        public IEnumerable<EvaluationStatus> SelectedEvaluationStatuses { get; set; }

        [Parameter]
        public EventCallback<IEnumerable<EvaluationStatus>> SelectedEvaluationStatusesChanged { get; set; }

        [Parameter]
        public RenderFragment<IEnumerable<EvaluationStatus>> ChildContent { get; set; }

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

        /// <summary>
        /// Optional restriction of the offered statuses; leave null to offer the full set from
        /// EvaluationStatusUtil.
        /// </summary>
        [Parameter]
        public IEnumerable<EvaluationStatus> EvaluationStatuses { get; set; }

        /// <summary>
        /// Returns the caller's list whenever it is non-null, even when empty, so an empty list
        /// means no options rather than all of them; only null falls back to
        /// EvaluationStatusUtil.Values.
        /// </summary>
        public IEnumerable<EvaluationStatus> GetEvaluationStatuses()
        {
            if (EvaluationStatuses is not null) return EvaluationStatuses;

            return EvaluationStatusUtil.Values;
        }
    }
}
