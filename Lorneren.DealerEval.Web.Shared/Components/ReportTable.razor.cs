/*
 * Renders a server-paged, sortable MudTable of monthly evaluation summaries, with a month link,
 * count columns and a menu on each row for viewing or exporting that month. Each page of data
 * comes from the caller's ServerReload delegate, and view and export requests go back to the
 * caller through OnView and OnDownload with the row's EvalMonth. IncludeEvaluationTypeColumns
 * decides whether the DSMS and DBMS columns appear. The column group, header and row builders all
 * check it, so their cell counts stay equal. A captured table reference lets callers force a
 * reload and lets the pager hide itself when there are no rows.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Report.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class ReportTable : ComponentBase
    {
        /// <summary>
        /// SVG path markup handed to MudMenu as the icon of each row's action menu.
        /// </summary>
        private const string MoreIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

        [Parameter]
        public Func<TableState, Task<TableData<EvaluationSummaryReportViewModel>>> ServerReload { get; set; }

        [Parameter] public EventCallback<DateTime> OnView { get; set; }

        [Parameter] public EventCallback<DateTime> OnDownload { get; set; }

        /// <summary>
        /// When false, the two evaluation-type columns are dropped from the column group, the
        /// header and every row together. Changing one of those builders without the others would
        /// misalign the cells.
        /// </summary>
        [Parameter]
        public bool IncludeEvaluationTypeColumns { get; set; } = true;

        /// <summary>
        /// Starts as a placeholder instance and is replaced by the reference capture when the table
        /// renders. ReloadServerData and RenderPager both go through this field.
        /// </summary>
        private MudTable<EvaluationSummaryReportViewModel> _tableRef = new();
        /// <summary>
        /// One flag covers the whole table, so an export in progress disables Export in every row's
        /// menu.
        /// </summary>
        private bool _isDownloading { get; set; } = false;

        /// <summary>
        /// Lets a parent holding this component ask the table to fetch its current page again
        /// through ServerReload. Before the first render, this field points only at the placeholder
        /// instance.
        /// </summary>
        public Task ReloadServerData() => _tableRef.ReloadServerData();

        /// <summary>
        /// The flag stays set until the caller's OnDownload task completes or throws. When this is
        /// reached through the menu item, that callback has this component as receiver, so the
        /// framework re-renders both while the task is pending and after it ends. The disabled item
        /// with its spinner therefore shows for the length of the export.
        /// </summary>
        public async Task OnDownloadAsync(DateTime month)
        {
            _isDownloading = true;
            try
            {
                await OnDownload.InvokeAsync(month);
            }
            finally
            {
                _isDownloading = false;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<EvaluationSummaryReportViewModel>>(0);
            builder.AddComponentParameter(1, "Dense", false);
            // MudTable's ServerData delegate takes a cancellation token. This adapter drops the
            // token and passes only the table state, meaning page, page size and sort label, to
            // ServerReload.
            builder.AddComponentParameter(2, "ServerData", new Func<TableState, CancellationToken, Task<TableData<EvaluationSummaryReportViewModel>>>((state, _) => ServerReload(state)));
            builder.AddComponentParameter(3, "SortLabel", "Sort By");
            builder.AddComponentParameter(4, "Hover", true);
            builder.AddComponentParameter(5, "Elevation", 0);
            // The initial page size, which is also one of the pager's size options below.
            builder.AddComponentParameter(6, "RowsPerPage", 25);
            builder.AddComponentParameter(7, "Striped", true);
            builder.AddComponentParameter(8, "Bordered", true);
            builder.AddComponentParameter(9, "LoadingProgressColor", Color.Primary);
            builder.AddComponentParameter(10, "FixedHeader", true);
            builder.AddComponentParameter(11, "HorizontalScrollbar", false);
            builder.AddComponentParameter(12, "AllowUnsorted", true);
            builder.AddComponentParameter(13, "Square", true);
            builder.AddComponentParameter(14, "Outlined", true);
            builder.AddComponentParameter(15, "ColGroup", (RenderFragment)RenderColGroup);
            builder.AddComponentParameter(23, "HeaderContent", (RenderFragment)RenderHeader);
            builder.AddComponentParameter(49, "RowTemplate", (RenderFragment<EvaluationSummaryReportViewModel>)RenderRow);
            builder.AddComponentParameter(110, "NoRecordsContent", (RenderFragment)(content => RenderText(content, 111, "No matching records found")));
            builder.AddComponentParameter(114, "LoadingContent", (RenderFragment)(content => RenderText(content, 115, "Loading...")));
            builder.AddComponentParameter(118, "PagerContent", (RenderFragment)RenderPager);
            // Runs each time the table renders, swapping the placeholder for the live table
            // instance.
            builder.AddComponentReferenceCapture(121, value => _tableRef = (MudTable<EvaluationSummaryReportViewModel>)value);
            builder.CloseComponent();
        }

        private void RenderColGroup(RenderTreeBuilder builder)
        {
            // The column group is wrapped in MudHidden with Invert set, so whether it is emitted
            // depends on the MdAndUp breakpoint instead of always being present.
            builder.OpenComponent<MudHidden>(16);
            builder.AddComponentParameter(17, "Breakpoint", Breakpoint.MdAndUp);
            builder.AddComponentParameter(18, "Invert", true);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(cols =>
            {
                // Column count: one for Month, plus two when evaluation-type columns are on, then
                // three for Compliant, Not Compliant and the 50-pixel action column. That gives 6
                // or 4 columns, matching the header.
                cols.AddMarkupContent(20, "<col>");
                if (IncludeEvaluationTypeColumns)
                {
                    cols.AddMarkupContent(21, "<col><col>");
                }
                cols.AddMarkupContent(22, "<col><col><col style=\"width:50px\">");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each sortable header carries a SortLabel taken from the view model's sort definitions.
        /// The label the user picks reaches ServerReload through TableState.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SortableMudHeader<EvaluationSummaryReportViewModel>>(24);
            builder.AddComponentParameter(25, "TextAlign", "left");
            builder.AddComponentParameter(26, "SortLabel", EvaluationSummaryReportViewModel.EvalMonthSort.Label);
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(header => header.AddMarkupContent(28, "Month")));
            builder.CloseComponent();

            if (IncludeEvaluationTypeColumns)
            {
                builder.OpenComponent<SortableMudHeader<EvaluationSummaryReportViewModel>>(29);
                builder.AddComponentParameter(30, "SortLabel", EvaluationSummaryReportViewModel.DSMSort.Label);
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(header => header.AddMarkupContent(32, "DSMS")));
                builder.CloseComponent();

                builder.OpenComponent<SortableMudHeader<EvaluationSummaryReportViewModel>>(34);
                builder.AddComponentParameter(35, "SortLabel", EvaluationSummaryReportViewModel.DBMSort.Label);
                builder.AddAttribute(36, "ChildContent", (RenderFragment)(header => header.AddMarkupContent(37, "DBMS")));
                builder.CloseComponent();
            }

            builder.OpenComponent<SortableMudHeader<EvaluationSummaryReportViewModel>>(38);
            builder.AddComponentParameter(39, "SortLabel", EvaluationSummaryReportViewModel.CompliantSort.Label);
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(header => header.AddMarkupContent(41, "Compliant")));
            builder.CloseComponent();

            builder.OpenComponent<SortableMudHeader<EvaluationSummaryReportViewModel>>(43);
            builder.AddComponentParameter(44, "SortLabel", EvaluationSummaryReportViewModel.NotCompliantSort.Label);
            builder.AddAttribute(45, "ChildContent", (RenderFragment)(header => header.AddMarkupContent(46, "Not Compliant")));
            builder.CloseComponent();

            // An empty header cell over the action-menu column keeps the header and row cell
            // counts equal.
            builder.OpenComponent<MudTh>(48);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds one row's cells in the same order as the header: the month link, the optional
        /// DSMS and DBMS counts, the two compliance counts, then the action menu.
        /// </summary>
        private RenderFragment RenderRow(EvaluationSummaryReportViewModel context) => builder =>
        {
            builder.OpenComponent<MudTd>(50);
            builder.AddComponentParameter(51, "DataLabel", "Month");
            builder.AddAttribute(52, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudLink>(53);
                cell.AddComponentParameter(54, "Typo", Typo.body2);
                cell.AddComponentParameter(55, "Underline", Underline.Always);
                // Clicking the month text does the same as the View menu item: it passes the row's
                // EvalMonth to OnView.
                cell.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnView.InvokeAsync(context.EvalMonth)));
                cell.AddComponentParameter(57, "Color", Color.Inherit);
                // The format "MMMM yyyy" gives the full month name and the four-digit year in the
                // current culture.
                cell.AddAttribute(58, "ChildContent", (RenderFragment)(link => link.AddContent(59, context.EvalMonth.ToString("MMMM yyyy"))));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            if (IncludeEvaluationTypeColumns)
            {
                // Base sequence numbers are at least five apart because RenderCountCell uses
                // sequence through sequence+4. For example, 71 uses 71 to 75, and the next call
                // starts at 77.
                RenderCountCell(builder, 60, "DSMS", context.DSMs);
                RenderCountCell(builder, 66, "DBMS", context.DBMs);
            }

            RenderCountCell(builder, 71, "Compliant", context.Compliant);
            RenderCountCell(builder, 77, "NotCompliant", context.NotCompliant);

            builder.OpenComponent<MudTd>(83);
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(cell => RenderActionMenu(cell, context)));
            builder.CloseComponent();
        };

        /// <summary>
        /// The value is taken as object and written with AddContent, so each count renders as its
        /// text form inside a centered cell labelled with dataLabel.
        /// </summary>
        private static void RenderCountCell(RenderTreeBuilder builder, int sequence, string dataLabel, object value)
        {
            builder.OpenComponent<MudTd>(sequence);
            builder.AddComponentParameter(sequence + 1, "Style", "text-align:center");
            builder.AddComponentParameter(sequence + 2, "DataLabel", dataLabel);
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(cell => cell.AddContent(sequence + 4, value)));
            builder.CloseComponent();
        }

        private void RenderActionMenu(RenderTreeBuilder builder, EvaluationSummaryReportViewModel context)
        {
            builder.OpenComponent<MudMenu>(85);
            builder.AddComponentParameter(86, "Icon", MoreIcon);
            builder.AddComponentParameter(87, "Size", Size.Small);
            builder.AddAttribute(88, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<MudMenuItem>(89);
                menu.AddComponentParameter(91, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnView.InvokeAsync(context.EvalMonth)));
                menu.AddAttribute(92, "ChildContent", (RenderFragment)(item => item.AddMarkupContent(93, "View")));
                menu.CloseComponent();

                menu.OpenComponent<MudMenuItem>(95);
                menu.AddComponentParameter(96, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDownloadAsync(context.EvalMonth)));
                // Reads the shared flag at render time, so every row's Export item is disabled
                // together while any export runs.
                menu.AddComponentParameter(98, "Disabled", _isDownloading);
                menu.AddAttribute(99, "ChildContent", (RenderFragment)RenderExportLabel);
                menu.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows plain "Export" when idle, otherwise "Exporting..." followed by a small
        /// indeterminate spinner.
        /// </summary>
        private void RenderExportLabel(RenderTreeBuilder builder)
        {
            if (!_isDownloading)
            {
                RenderText(builder, 107, "Export");
                return;
            }

            builder.OpenComponent<MudText>(100);
            builder.AddAttribute(101, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(102, "Exporting...");
                text.OpenComponent<MudProgressCircular>(103);
                text.AddComponentParameter(104, "Color", Color.Primary);
                text.AddComponentParameter(105, "Size", Size.Small);
                text.AddComponentParameter(106, "Indeterminate", true);
                text.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses three consecutive sequence numbers starting at sequence. The callers pass 107, 111
        /// and 115, so their ranges do not overlap.
        /// </summary>
        private static void RenderText(RenderTreeBuilder builder, int sequence, string value)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(text => text.AddContent(sequence + 2, value)));
            builder.CloseComponent();
        }

        private void RenderPager(RenderTreeBuilder builder)
        {
            // The null-conditional guards the reference. The pager is drawn only when the table
            // reports at least one filtered item, so an empty result shows just the no-records
            // text.
            if ((_tableRef?.GetFilteredItemsCount() ?? 0) > 0)
            {
                builder.OpenComponent<MudTablePager>(119);
                builder.AddComponentParameter(120, "PageSizeOptions", new[] { 10, 25, 50, 100 });
                builder.CloseComponent();
            }
        }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }
    }
}
