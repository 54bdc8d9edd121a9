/*
 * Renders a dense, paged MudBlazor table of evaluations by building the render tree by hand in C#.
 * BuildRenderTree configures the MudTable and hands its column groups, header and rows to
 * BuildColGroup, BuildHeader and BuildRow. Each of those three builders checks the same Include*
 * flags in the same column order, so the cols, header cells and row cells stay aligned. Page data
 * comes from the parent's ServerReload callback through MudTable's ServerData. The rendered table
 * is captured into _tableRef so a parent can force a refetch through ReloadServerData, and the row
 * menu either navigates to the evaluation or raises OnDeleteClick.
 */
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;

public class EvaluationsTable : ComponentBase
{
    /// <summary>
    /// SVG path markup used as the Icon of each row's actions MudMenu in BuildRow.
    /// </summary>
    private const string MoreIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;
    /// <summary>
    /// Used by the View menu item to navigate to the evaluation overview.
    /// </summary>
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    
    /// <summary>
    /// Called by the table with the current paging and sorting state whenever it needs a page. When
    /// this is null, no ServerData is given to the MudTable.
    /// </summary>
    [Parameter]
    public Func<TableState, Task<TableData<EvaluationViewModel>>>? ServerReload { get; set; }

    /// <summary>
    /// Replaced by the rendered table through the reference capture in BuildRenderTree. Before the
    /// first render it holds the instance created here, which is not the one on screen.
    /// </summary>
    private MudTable<EvaluationViewModel> _tableRef = new MudTable<EvaluationViewModel>();
    /// <summary>
    /// Each Include flag is read by BuildColGroup, BuildHeader and BuildRow. Column widths, header
    /// cells and row cells therefore appear or vanish together.
    /// </summary>
    [Parameter] public bool IncludeActions { get; set; } = true;
    [Parameter] public bool IncludeDSM { get; set; } = true;
    [Parameter] public bool IncludeDealer { get; set; } = true;
    [Parameter] public bool IncludeSalesDistrict { get; set; } = true;
    [Parameter] public bool IncludeDBMDistrict { get; set; } = true;
    [Parameter] public bool IncludeType { get; set; } = true;

    /// <summary>
    /// Raised with the row's item from the Delete menu item. Deleting the item, and reloading the
    /// table afterwards, is left to the parent.
    /// </summary>
    [Parameter]
    public EventCallback<EvaluationViewModel> OnDeleteClick { get; set; }

    /// <summary>
    /// Lets a parent holding a reference to this component refetch the current page. The captured
    /// MudTable calls ServerData again, which reaches ServerReload.
    /// </summary>
    public async Task ReloadServerData()
    {
        await _tableRef.ReloadServerData();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are constants per call site, so Blazor's diff can match frames between
        // renders. Each nested fragment uses its own range: 17–29 for the col group, 31–71 for the
        // header, 73–175 for the rows, and 177 onward for the text and pager slots.
        builder.OpenComponent<MudTable<EvaluationViewModel>>(0);
        builder.AddComponentParameter(1, "Loading", false);
        // Adapts ServerReload to MudTable's two-argument ServerData signature. The
        // CancellationToken supplied by the table is not passed on to ServerReload.
        builder.AddComponentParameter(2, "ServerData", ServerReload == null ? null : new Func<TableState, CancellationToken, Task<TableData<EvaluationViewModel>>>((state, _) => ServerReload(state)));
        builder.AddComponentParameter(3, "SortLabel", "Sort By");
        builder.AddComponentParameter(4, "Dense", true);
        builder.AddComponentParameter(5, "Elevation", 0);
        // Starting page size; 25 is also one of the pager's PageSizeOptions.
        builder.AddComponentParameter(6, "RowsPerPage", 25);
        builder.AddComponentParameter(7, "Hover", true);
        builder.AddComponentParameter(8, "Striped", true);
        builder.AddComponentParameter(9, "LoadingProgressColor", Color.Primary);
        builder.AddComponentParameter(10, "Outlined", true);
        builder.AddComponentParameter(11, "Square", false);
        builder.AddComponentParameter(12, "FixedHeader", true);
        builder.AddComponentParameter(13, "FixedFooter", true);
        builder.AddComponentParameter(14, "HorizontalScrollbar", true);
        // With unsorted disallowed, clicking a sorted header switches only between ascending and
        // descending.
        builder.AddComponentParameter(15, "AllowUnsorted", false);
        builder.AddComponentParameter(16, "ColGroup", (RenderFragment)BuildColGroup);
        builder.AddComponentParameter(30, "HeaderContent", (RenderFragment)BuildHeader);
        // For each item, MudTable invokes this fragment, which calls BuildRow with that row's
        // builder and item.
        builder.AddComponentParameter(72, "RowTemplate", (RenderFragment<EvaluationViewModel>)(item => rowBuilder => BuildRow(rowBuilder, item)));
        // AddText takes three sequence numbers from its start: 177 for MudText, 178 for its
        // ChildContent and 179 for the text. The loading text likewise uses 181 to 183.
        builder.AddComponentParameter(176, "NoRecordsContent", (RenderFragment)(textBuilder => AddText(textBuilder, 177, "No matching records found")));
        builder.AddComponentParameter(180, "LoadingContent", (RenderFragment)(textBuilder => AddText(textBuilder, 181, "Loading...")));
        builder.AddComponentParameter(184, "PagerContent", (RenderFragment)(pagerBuilder =>
        {
            pagerBuilder.OpenComponent<MudTablePager>(185);
            pagerBuilder.AddComponentParameter(186, "PageSizeOptions", new[] { 10, 25, 50, 100 });
            pagerBuilder.CloseComponent();
        }));
        // Runs after the table renders and stores the live MudTable instance used by
        // ReloadServerData.
        builder.AddComponentReferenceCapture(187, table => _tableRef = (MudTable<EvaluationViewModel>)table);
        builder.CloseComponent();
    }

    /// <summary>
    /// The cols are wrapped in an inverted MudHidden at MdAndUp, so they render only at medium and
    /// larger widths. Three cols are always emitted: Eval Date, State at 75px, and Status. With
    /// every flag true there are nine cols; with every flag false there are three.
    /// </summary>
    private void BuildColGroup(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudHidden>(17);
        builder.AddComponentParameter(18, "Breakpoint", Breakpoint.MdAndUp);
        builder.AddComponentParameter(19, "Invert", true);
        builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(cols =>
        {
            cols.AddMarkupContent(21, "<col>");
            if (IncludeDSM)
                cols.AddMarkupContent(22, "<col>");
            if (IncludeDealer)
                cols.AddMarkupContent(23, "<col>");
            if (IncludeSalesDistrict)
                cols.AddMarkupContent(24, "<col style=\"width: 75px;\">");
            if (IncludeDBMDistrict)
                cols.AddMarkupContent(25, "<col style=\"width: 75px;\">");
            // State column width; it is always present, matching the unconditional State header
            // and cell.
            cols.AddMarkupContent(26, "<col style=\"width: 75px;\">");
            if (IncludeType)
                cols.AddMarkupContent(27, "<col style=\"width: 100px;\">");
            // Status column, always present.
            cols.AddMarkupContent(28, "<col>");
            if (IncludeActions)
                cols.AddMarkupContent(29, "<col style=\"width:60px;\">");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Header order must match BuildColGroup and BuildRow: Eval Date, DSM/DBM, Dealer, DSM
    /// District, DBM District, State, Eval Type, Status, then Actions. Each sortable header passes
    /// a label from EvaluationViewModel's sort definitions.
    /// </summary>
    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SortableMudHeader<EvaluationViewModel>>(31);
        builder.AddComponentParameter(32, "SortLabel", EvaluationViewModel.EvalDateSort.Label);
        builder.AddComponentParameter(33, "TextAlign", "left");
        // Eval Date is the only header that sets an InitialDirection, and it sets Descending.
        builder.AddComponentParameter(34, "InitialDirection", SortDirection.Descending);
        builder.AddComponentParameter(35, "ChildContent", Text(36, "Eval Date"));
        builder.CloseComponent();

        if (IncludeDSM)
        {
            builder.OpenComponent<SortableMudHeader<EvaluationViewModel>>(37);
            builder.AddComponentParameter(38, "SortLabel", EvaluationViewModel.DsmSort.Label);
            builder.AddComponentParameter(39, "TextAlign", "left");
            builder.AddComponentParameter(40, "ChildContent", Text(41, "DSM/DBM"));
            builder.CloseComponent();
        }

        if (IncludeDealer)
        {
            builder.OpenComponent<SortableMudHeader<EvaluationViewModel>>(42);
            builder.AddComponentParameter(43, "SortLabel", EvaluationViewModel.DealerSort.Label);
            builder.AddComponentParameter(44, "TextAlign", "left");
            builder.AddComponentParameter(45, "ChildContent", Text(46, "Dealer"));
            builder.CloseComponent();
        }

        if (IncludeSalesDistrict)
        {
            builder.OpenComponent<SortableMudHeader<EvaluationViewModel>>(47);
            builder.AddComponentParameter(48, "SortLabel", EvaluationViewModel.SalesDistrictSort.Label);
            builder.AddComponentParameter(49, "NoWrap", false);
            builder.AddComponentParameter(50, "ChildContent", Text(51, "DSM District"));
            builder.CloseComponent();
        }

        if (IncludeDBMDistrict)
        {
            builder.OpenComponent<SortableMudHeader<EvaluationViewModel>>(52);
            builder.AddComponentParameter(53, "SortLabel", EvaluationViewModel.DbmDistrictSort.Label);
            builder.AddComponentParameter(54, "NoWrap", false);
            builder.AddComponentParameter(55, "ChildContent", Text(56, "DBM District"));
            builder.CloseComponent();
        }

        builder.OpenComponent<SortableMudHeader<EvaluationViewModel>>(57);
        builder.AddComponentParameter(58, "SortLabel", EvaluationViewModel.StateSort.Label);
        builder.AddComponentParameter(59, "NoWrap", false);
        builder.AddComponentParameter(60, "ChildContent", Text(61, "State"));
        builder.CloseComponent();

        if (IncludeType)
        {
            builder.OpenComponent<SortableMudHeader<EvaluationViewModel>>(62);
            builder.AddComponentParameter(63, "SortLabel", EvaluationViewModel.EvalTypeSort.Label);
            builder.AddComponentParameter(64, "NoWrap", false);
            builder.AddComponentParameter(65, "ChildContent", Text(66, "Eval Type"));
            builder.CloseComponent();
        }

        builder.OpenComponent<SortableMudHeader<EvaluationViewModel>>(67);
        builder.AddComponentParameter(68, "SortLabel", EvaluationViewModel.EvalStatusSort.Label);
        builder.AddComponentParameter(69, "ChildContent", Text(70, "Status"));
        builder.CloseComponent();

        if (IncludeActions)
        {
            // Empty header cell that keeps the header the same width as rows that carry the
            // Actions cell.
            builder.OpenComponent<MudTh>(71);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Builds one row's cells for the given item, in the same flag-driven order as the header.
    /// </summary>
    private void BuildRow(RenderTreeBuilder builder, EvaluationViewModel context)
    {
        builder.OpenComponent<MudTd>(73);
        builder.AddComponentParameter(74, "DataLabel", "Eval Date");
        builder.AddComponentParameter(75, "ChildContent", (RenderFragment)(cell =>
        {
            cell.OpenComponent<MudLink>(76);
            cell.AddComponentParameter(77, "Color", Color.Secondary);
            cell.AddComponentParameter(78, "Class", "mud-table-data");
            // Each row's date links to that evaluation's overview page, built from its Id.
            cell.AddComponentParameter(79, "Href", PageRoutes.Evaluations.Overview(context.Id));
            cell.AddComponentParameter(80, "ChildContent", (RenderFragment)(link =>
            {
                // A DateTime that was never set equals DateTime.MinValue, so such rows read In
                // Process instead of a date. The custom format gives two-digit month and day and a
                // four-digit year. The "/" in the format is replaced by the current culture's date
                // separator.
                if (context.CompletedDateUtc > DateTime.MinValue)
                    link.AddContent(81, context.CompletedDateUtc.ToString("MM/dd/yyyy"));
                else
                    link.AddMarkupContent(82, "<span>In Process</span>");
            }));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        if (IncludeDSM)
        {
            builder.OpenComponent<MudTd>(83);
            builder.AddComponentParameter(84, "Style", "white-space:nowrap");
            builder.AddComponentParameter(85, "DataLabel", "DSM/DBM");
            builder.AddComponentParameter(86, "ChildContent", (RenderFragment)(cell =>
            {
                // The evaluation type decides which detail page the name links to. DSM types go to
                // the DSM page and every other type goes to the DBM page. Both branches use DsmId
                // and DsmName, so these fields carry the person for either type.
                if (EvaluationTypes.FromValue(context.EvaluationTypeId) == EvaluationTypes.DSM)
                {
                    cell.OpenComponent<MudLink>(87);
                    cell.AddComponentParameter(88, "Color", Color.Secondary);
                    cell.AddComponentParameter(89, "Class", "mud-table-data");
                    cell.AddComponentParameter(90, "Href", PageRoutes.DSM.Detail(context.DsmId));
                    cell.AddComponentParameter(91, "ChildContent", Text(92, context.DsmName));
                    cell.CloseComponent();
                }
                else
                {
                    cell.OpenComponent<MudLink>(93);
                    cell.AddComponentParameter(94, "Color", Color.Secondary);
                    cell.AddComponentParameter(95, "Class", "mud-table-data");
                    cell.AddComponentParameter(96, "Href", PageRoutes.DBM.Detail(context.DsmId));
                    cell.AddComponentParameter(97, "ChildContent", Text(98, context.DsmName));
                    cell.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        // The Dealer column renders two MudTd variants, each inside an inverted MudHidden. The
        // SmAndUp variant shows only at small and larger widths and keeps the text on one line.
        // The Xs variant shows only at extra-small width, with the link right-aligned. Exactly one
        // of them is visible at any width.
        if (IncludeDealer)
        {
            builder.OpenComponent<MudHidden>(99);
            builder.AddComponentParameter(100, "Breakpoint", Breakpoint.SmAndUp);
            builder.AddComponentParameter(101, "Invert", true);
            builder.AddComponentParameter(102, "ChildContent", (RenderFragment)(hidden =>
            {
                hidden.OpenComponent<MudTd>(103);
                hidden.AddComponentParameter(104, "Style", "white-space:nowrap");
                hidden.AddComponentParameter(105, "DataLabel", "Dealer");
                hidden.AddComponentParameter(106, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudLink>(107);
                    cell.AddComponentParameter(108, "Color", Color.Secondary);
                    cell.AddComponentParameter(109, "Class", "mud-table-data");
                    cell.AddComponentParameter(110, "Href", PageRoutes.Dealers.Detail(context.DealerId));
                    cell.AddComponentParameter(111, "ChildContent", Text(112, context.DealerName));
                    cell.CloseComponent();
                }));
                hidden.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudHidden>(114);
            builder.AddComponentParameter(115, "Breakpoint", Breakpoint.Xs);
            builder.AddComponentParameter(116, "Invert", true);
            builder.AddComponentParameter(117, "ChildContent", (RenderFragment)(hidden =>
            {
                hidden.OpenComponent<MudTd>(118);
                hidden.AddComponentParameter(119, "DataLabel", "Dealer");
                hidden.AddComponentParameter(120, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudLink>(121);
                    cell.AddComponentParameter(122, "Color", Color.Secondary);
                    cell.AddComponentParameter(123, "Class", "mud-table-data");
                    cell.AddComponentParameter(124, "Style", "text-align:right");
                    cell.AddComponentParameter(125, "Href", PageRoutes.Dealers.Detail(context.DealerId));
                    cell.AddComponentParameter(126, "ChildContent", Text(127, context.DealerName));
                    cell.CloseComponent();
                }));
                hidden.CloseComponent();
            }));
            builder.CloseComponent();
        }

        if (IncludeSalesDistrict)
        {
            builder.OpenComponent<MudTd>(128);
            builder.AddComponentParameter(129, "Style", "text-align:center");
            builder.AddComponentParameter(130, "DataLabel", "DSM District");
            // Zone and district names are joined with no separator; for example, zone "4" and
            // district "B" show as "4B". In C#, a null operand is treated as empty during
            // concatenation.
            builder.AddComponentParameter(131, "ChildContent", Text(132, context.SalesZoneName + context.SalesDistrictName));
            builder.CloseComponent();
        }

        if (IncludeDBMDistrict)
        {
            builder.OpenComponent<MudTd>(133);
            builder.AddComponentParameter(134, "Style", "text-align:center");
            builder.AddComponentParameter(135, "DataLabel", "DBM District");
            builder.AddComponentParameter(136, "ChildContent", Text(137, context.DbmZoneName + context.DbmDistrictName));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudTd>(138);
        builder.AddComponentParameter(139, "Style", "text-align:center");
        builder.AddComponentParameter(140, "DataLabel", "State");
        // State is always rendered, matching the unconditional State header and col.
        builder.AddComponentParameter(141, "ChildContent", Text(142, context.State));
        builder.CloseComponent();

        if (IncludeType)
        {
            builder.OpenComponent<MudTd>(143);
            builder.AddComponentParameter(144, "Style", "text-align:center");
            builder.AddComponentParameter(145, "DataLabel", "Eval Type");
            // Looks up the type by its stored id and shows its Name.
            builder.AddComponentParameter(146, "ChildContent", Text(147, EvaluationTypes.FromValue(context.EvaluationTypeId).Name));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudTd>(148);
        builder.AddComponentParameter(149, "Style", "text-align:center");
        builder.AddComponentParameter(150, "DataLabel", "Status");
        builder.AddComponentParameter(151, "ChildContent", (RenderFragment)(cell =>
        {
            // The chip receives the numeric status id and shows the view model's ready-made
            // display text as its content.
            cell.OpenComponent<EvaluationStatusChip>(152);
            cell.AddComponentParameter(153, "EvaluationStatusId", context.EvaluationStatusId);
            cell.AddComponentParameter(154, "ChildContent", Text(155, context.StatusDisplayText));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        if (IncludeActions)
        {
            builder.OpenComponent<MudTd>(156);
            builder.AddComponentParameter(157, "Style", "text-align:center");
            builder.AddComponentParameter(158, "ChildContent", (RenderFragment)(cell =>
            {
                // Per-row actions menu, anchored at the icon's bottom-right and opening downward
                // from its top-right corner.
                cell.OpenComponent<MudMenu>(159);
                cell.AddComponentParameter(160, "Dense", true);
                cell.AddComponentParameter(161, "Class", "d-flex align-items-center");
                cell.AddComponentParameter(162, "Size", Size.Small);
                cell.AddComponentParameter(163, "Icon", MoreIcon);
                cell.AddComponentParameter(164, "AnchorOrigin", Origin.BottomRight);
                cell.AddComponentParameter(165, "TransformOrigin", Origin.TopRight);
                cell.AddComponentParameter(166, "ChildContent", (RenderFragment)(menu =>
                {
                    menu.OpenComponent<MudMenuItem>(167);
                    // The closure captures this row's context, so each row's menu acts on its own
                    // evaluation. Using this component as the callback receiver makes Blazor
                    // re-render it after the handler runs.
                    menu.AddComponentParameter(168, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo(PageRoutes.Evaluations.Overview(context.Id))));
                    menu.AddComponentParameter(169, "ChildContent", Text(170, "View"));
                    menu.CloseComponent();

                    menu.OpenComponent<MudMenuItem>(172);
                    // If the parent bound no OnDeleteClick handler, InvokeAsync completes without
                    // doing anything.
                    menu.AddComponentParameter(173, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDeleteClick.InvokeAsync(context)));
                    menu.AddComponentParameter(174, "ChildContent", Text(175, "Delete"));
                    menu.CloseComponent();
                }));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Wraps a string as a fragment that writes it at the given sequence number. Used for header
    /// labels, cell contents and menu item text.
    /// </summary>
    private static RenderFragment Text(int sequence, string? text) =>
        textBuilder => textBuilder.AddContent(sequence, text);

    /// <summary>
    /// Puts text inside a MudText component, using the given sequence number and the next two.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenComponent<MudText>(sequence);
        builder.AddComponentParameter(sequence + 1, "ChildContent", Text(sequence + 2, text));
        builder.CloseComponent();
    }
}
