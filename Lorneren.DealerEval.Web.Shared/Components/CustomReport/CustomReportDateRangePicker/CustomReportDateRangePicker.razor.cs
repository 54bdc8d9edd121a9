/*
 * Parameter surface of a date range picker: a nullable preset range type plus optional custom
 * start and end dates, each paired with a Changed callback so a parent can bind it two-way, along
 * with styling, label and option-list settings.
 */
using System;
using Lorneren.DealerEval.Enums;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components.CustomReport.CustomReportDateRangePicker
{
    public partial class CustomReportDateRangePicker
    {
        /// <summary>
        /// EditorRequired only raises a design-time warning when a parent omits this; if it is
        /// omitted, the Last30Days initializer stays, and null is still allowed.
        /// </summary>
        [Parameter, EditorRequired]
        public DateRangeType? SelectedDateRangeType { get; set; } = DateRangeType.Last30Days;

        [Parameter]
        public EventCallback<DateRangeType?> SelectedDateRangeTypeChanged { get; set; }

        [Parameter]
        public DateTime? CustomStartDate { get; set; }

        [Parameter]
        public EventCallback<DateTime?> CustomStartDateChanged { get; set; }

        [Parameter]
        public DateTime? CustomEndDate { get; set; }

        [Parameter]
        public EventCallback<DateTime?> CustomEndDateChanged { get; set; }

        /// <summary>
        /// Receives the current range type as its context.
        /// </summary>
        [Parameter]
        public RenderFragment<DateRangeType?> ChildContent { get; set; }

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
        public bool Disabled { get; set; }

        [Parameter]
        public string Label { get; set; }

        [Parameter]
        public string HelperText { get; set; }

        [Parameter]
        public DateRangeType[] DateRangeTypes { get; set; }
    }
}
