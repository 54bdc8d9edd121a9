/*
 * Shows one DSM's detail page, chosen by the integer route id, with a summary of the DSM and a
 * filtered, server-paged table of dealers below it. OnInitializedAsync loads the DSM into _dsm and
 * then imports the JavaScript module that the CSV export uses. The summary and the dealer list are
 * built by hand as nested RenderFragments, and the DSM's role decides which geography pickers and
 * table columns appear. Each filter handler stores its selection in a field and asks the captured
 * table to reload. ServerReload then builds the dealer query from those fields, the DSM's business
 * units and the DSM's fixed zone or district.
 */
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using static Lorneren.DealerEval.Application.Features.Dealers.Queries.SearchDealers;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.DSMs.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Lorneren.DealerEval.Web.Shared.Utilities;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.DSM;

/// <summary>
/// Only authenticated users can open the page. The route's int constraint means a non-integer id
/// never binds to DsmIdParam.
/// </summary>
[Authorize]
[Route("/dsms/{DsmIdParam:int}")]
[Layout(typeof(Web.Corporate.Client.Shared.MainLayout))]
public class Detail : ComponentBase
{
    /// <summary>
    /// Bound from the route segment and used only by LoadDSMAsync, which runs once during
    /// initialization.
    /// </summary>
    [Parameter]
    public int DsmIdParam { get; set; }

    [Inject]
    public IDSMService DSMService { get; set; }
    /// <summary>
    /// Used by BuildTableRow to build the status text of each row's last-evaluation chip.
    /// </summary>
    [Inject]
    private Application.Common.Utilities.EvaluationStatusFormatter Formatter { get; set; }
    /// <summary>
    /// Supplies the current instant for the CSV file name's timestamp.
    /// </summary>
    [Inject]
    private TimeProvider TimeProvider { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    [Inject]
    public IDealerService DealerService { get; set; }
    [Inject]
    private ISnackbar Snackbar { get; set; }
    [Inject]
    private IJSRuntime JSRuntime { get; set; }
    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; }
    [Inject]
    private IDialogService DialogService { get; set; }
    [Inject]
    private HttpClient HttpClient { get; set; }
    [Inject]
    private AuthenticationStateProvider AuthState { get; set; }

    /// <summary>
    /// Set at the end of OnInitializedAsync and passed to FileUtil.SaveAs when exporting.
    /// </summary>
    private IJSObjectReference _jsModule;

    /// <summary>
    /// This placeholder is replaced by the reference capture in BuildDealerTable with the table
    /// that is actually rendered, so filter handlers reload that table.
    /// </summary>
    private MudTable<DealerViewModel> _table = new();
    /// <summary>
    /// Selections from the filter pickers. Each starts empty, so the first table load applies no
    /// status, level, zone or district choices beyond what the DSM itself fixes.
    /// </summary>
    private IEnumerable<EvaluationStatuses> _selectedStatuses { get; set; } = [];
    private IEnumerable<Levels> _selectedLevels { get; set; } = [];
    private IEnumerable<ZoneViewModel> _selectedZones { get; set; } = [];
    private IEnumerable<DistrictViewModel> _selectedDistricts { get; set; } = [];
    /// <summary>
    /// Stays null until LoadDSMAsync finds a match. Every render path that reads _dsm.Role without
    /// a null check sits under the _dsm != null guard in BuildRenderTree.
    /// </summary>
    private DSMViewModel _dsm { get; set; }
    /// <summary>
    /// Set from the dealer autocomplete. While it is non-null, ServerReload shows only this dealer
    /// and ignores every other filter.
    /// </summary>
    private DealerViewModel _selectedDealer { get; set; }
    
    private bool _csvDownloading = false;
    /// <summary>
    /// Set when no DSM matches the id. BuildSummary then shows an error in place of the heading and
    /// metrics.
    /// </summary>
    private bool _notFound = false;

    /// <summary>
    /// The DSM is awaited first so that it is available for rendering as early as possible. The JS
    /// import comes second because only the export needs it.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadDSMAsync();
        _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/saveAsFile.js");
    }

    private async Task LoadDSMAsync()
    {
        // Searches by id alone. SingleOrDefault gives null when nothing matches and throws if the
        // search returns more than one DSM.
        var result = await DSMService.SearchDSMsAsync(new Application.Features.DSMs.Queries.SearchDSMs.Query { DsmId = DsmIdParam }, CancellationToken.None);
        _dsm = result.Items.SingleOrDefault();

        if (_dsm == null)
        {
            _notFound = true;
        }
    }

    /// <summary>
    /// Exports the dealers under this DSM's zone, district and business units as a CSV, then hands
    /// the result to the imported JS module for download. The export does not apply the table's
    /// current picker selections.
    /// </summary>
    private async Task ExportToCsvAsync()
    {
        // Only this method sets the flag.
        _csvDownloading = true;

        // A DSM with no zone or district sends null for that filter, and every business unit the
        // DSM has is passed as an id list.
        var result = await DSMService.GetDSMDealerCsvExportAsync(new Application.Features.DSMs.Queries.GetDSMDealersCsv.Query
        {
            ZoneId = _dsm.Zone?.Id,
            DistrictId = _dsm.District?.Id,
            BusinessUnitIds = _dsm.BusinessUnits.Select(x => x.Value).ToList()
        }, CancellationToken.None);

        // Joins the non-empty name parts with an underscore. First name A with last name B gives
        // "A_B", and a missing last name gives just "A".
        var dsmName = string.Join("_", new[] { _dsm.FirstName, _dsm.LastName }.Where(x => !string.IsNullOrEmpty(x)));
        // The UTC instant is converted to local time and formatted as month-day-year followed by a
        // 24-hour hour and minute, so the file name has no colons or slashes.
        var fileName = $"DSMReport_{dsmName}_{TimeProvider.GetUtcNow().ToLocalTime():MM-dd-yyyy-HHmm}.csv";

        await FileUtil.SaveAs(_jsModule, fileName, result);

        _csvDownloading = false;
    }

    /// <summary>
    /// Acts as the MudTable ServerData callback. It runs on every page, sort or size change and
    /// whenever a handler calls ReloadServerData, turning the table state into a dealer search.
    /// </summary>
    private async Task<TableData<DealerViewModel>> ServerReload(TableState state, CancellationToken cancellationToken)
    {
        // Returns an empty page before the DSM has loaded or when it was not found, so no search
        // runs without business units.
        if (_dsm == null)
        {
            return new TableData<DealerViewModel>
            {
                Items = new List<DealerViewModel>(),
                TotalItems = 0
            };
        }

        // A chosen autocomplete dealer replaces the search entirely, giving one row with a total
        // of 1 whatever page or sort is requested.
        if (_selectedDealer != null)
        {
            return new TableData<DealerViewModel>
            {
                Items = new List<DealerViewModel>() { _selectedDealer },
                TotalItems = 1
            };
        }

        // Zone and district come from the DSM when it has them and otherwise from the pickers.
        // Levels, statuses and business units are sent as lists of their Value ids.
        var results = await DealerService.SearchAsync(new Query
        {
            SalesZoneIds = GetZonesFilter(),
            SalesDistrictIds = GetDistrictsFilter(),
            DealerLevels = _selectedLevels.Select(x => x.Value).ToList(),
            DsmEvaluationStatusIds = _selectedStatuses.Select(x => x.Value).ToList(),
            BusinessUnitIds = _dsm.BusinessUnits.Select(x => x.Value).ToList(),
            OrderBy = $"{state.SortLabel} {state.SortDirection}",
            PageStart = state.Page,
            PageSize = state.PageSize
        });

        return new TableData<DealerViewModel>()
        {
            TotalItems = results.TotalRecords,
            Items = results.Items
        };
    }

    /// <summary>
    /// A DSM tied to a zone always filters on that zone alone and ignores picked zones. For
    /// example, DSM zone 4 gives [4], while a DSM with no zone whose user picked zones 1 and 3
    /// gives [1, 3], and picking none gives an empty list.
    /// </summary>
    private List<int> GetZonesFilter()
    {
        if (_dsm.Zone == null)
        {
            return _selectedZones.Select(x => x.Id).ToList();
        }

        return new() { _dsm.Zone.Id };
    }

    /// <summary>
    /// Follows the same rule as GetZonesFilter. The DSM's own district wins, and otherwise the
    /// picked districts are used, which may be none.
    /// </summary>
    private List<int> GetDistrictsFilter()
    {
        if (_dsm.District == null)
        {
            return _selectedDistricts.Select(x => x.Id).ToList();
        }

        return new() { _dsm.District.Id };
    }

    /// <summary>
    /// Acts as the autocomplete SearchFunc. It matches dealers on free text within the same zone
    /// and district scope as the table, but it does not restrict by business unit, level or status.
    /// </summary>
    private async Task<IEnumerable<DealerViewModel>> OnDealerSearchAsync(string searchString, CancellationToken cancellationToken)
    {
        // An empty search string returns no suggestions without calling the service. The
        // autocomplete is also set to need two characters before it searches.
        if (string.IsNullOrEmpty(searchString))
        {
            return new List<DealerViewModel>();
        }

        var result = await DealerService.SearchAsync(new Query
        {
            SearchCriteria = searchString,
            SalesZoneIds = GetZonesFilter(),
            SalesDistrictIds = GetDistrictsFilter(),
            OrderBy = $"{DealerViewModel.DealerSort.Label} ascending"
        });

        return result.Items;
    }

    /// <summary>
    /// Receives the autocomplete's ValueChanged. A dealer narrows the table to that one row, and
    /// null, as when the text is cleared, returns the table to the filtered search.
    /// </summary>
    private Task OnDealerSelect(DealerViewModel dealer)
    {
        _selectedDealer = dealer;

        return _table?.ReloadServerData();
    }

    /// <summary>
    /// Each picker handler replaces its selection and reloads. ServerReload reads the new value,
    /// and the table resets paging as MudBlazor does on ReloadServerData.
    /// </summary>
    private Task SelectedStatusesChanged(IEnumerable<EvaluationStatuses> selectedStatuses)
    {
        _selectedStatuses = selectedStatuses;

        return _table?.ReloadServerData();
    }

    private Task SelectedLevelsChanged(IEnumerable<Levels> selectedLevels)
    {
        _selectedLevels = selectedLevels;

        return _table?.ReloadServerData();
    }

    private Task SelectedZonesChanged(IEnumerable<ZoneViewModel> selectedZones)
    {
        _selectedZones = selectedZones;

        return _table?.ReloadServerData();
    }

    private Task SelectedDistrictsChanged(IEnumerable<DistrictViewModel> selectedDistricts)
    {
        _selectedDistricts = selectedDistricts;

        return _table?.ReloadServerData();
    }

    /// <summary>
    /// Builds the subtitle from business unit names joined by ", ", then "Zone x" and "District y",
    /// separated by " - ". A null part is dropped. For example, units U1 and U2 with zone N and no
    /// district give "U1, U2 - Zone N".
    /// </summary>
    private string GetDSMDescription()
    {
        return string.Join(" - ", new[] {
            _dsm?.BusinessUnits == null ? null : string.Join(", ", _dsm.BusinessUnits.Select(x => x.Name)),
            _dsm?.Zone?.Name == null ? null : $"Zone {_dsm.Zone.Name}",
            _dsm?.District?.Name == null ? null : $"District {_dsm.District.Name}"
        }.Where(x => x != null));
    }

    /// <summary>
    /// The summary paper always renders, so the not-found error can show. The dealer list renders
    /// only once _dsm is loaded. The sequence numbers are fixed per source position so the renderer
    /// can diff across renders, and each branch uses its own numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Elevation", 0);
        builder.AddComponentParameter(2, "Square", true);
        builder.AddComponentParameter(3, "Class", "p-4 paper-border-bottom");
        builder.AddComponentParameter(4, "ChildContent", new RenderFragment(BuildSummary));
        builder.CloseComponent();

        if (_dsm != null)
        {
            builder.OpenComponent<MudPaper>(91);
            builder.AddComponentParameter(92, "Elevation", 0);
            builder.AddComponentParameter(93, "Square", true);
            builder.AddComponentParameter(94, "Outlined", false);
            builder.AddComponentParameter(95, "Class", "mt-1 paper-body");
            builder.AddComponentParameter(96, "ChildContent", new RenderFragment(BuildDealerList));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// When the DSM was not found, only the error list is emitted and the method returns early, so
    /// no heading, export button or metrics render.
    /// </summary>
    private void BuildSummary(RenderTreeBuilder builder)
    {
        if (_notFound)
        {
            builder.OpenComponent<ErrorList>(5);
            builder.AddComponentParameter(6, "Errors", new[] { "A DSM with the specified ID was not found" });
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudGrid>(7);
        builder.AddComponentParameter(8, "Spacing", 0);
        builder.AddComponentParameter(9, "Class", "justify-space-between");
        builder.AddComponentParameter(10, "ChildContent", new RenderFragment(BuildHeading));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(45);
        builder.AddComponentParameter(46, "Spacing", 2);
        builder.AddComponentParameter(47, "Justify", Justify.Center);
        builder.AddComponentParameter(48, "Class", "mt-4");
        builder.AddComponentParameter(49, "ChildContent", new RenderFragment(BuildMetrics));
        builder.CloseComponent();
    }

    /// <summary>
    /// The title column takes the full width on extra-small screens and half the width from small
    /// screens up. The export button sits in an item with no sizing, and the grid's space-between
    /// class pushes it to the right.
    /// </summary>
    private void BuildHeading(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(11);
        builder.AddComponentParameter(12, "xs", 12);
        builder.AddComponentParameter(13, "sm", 6);
        builder.AddComponentParameter(14, "Class", "pt-4 pl-4");
        builder.AddComponentParameter(15, "ChildContent", new RenderFragment(BuildDsmTitle));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(34);
        builder.AddComponentParameter(35, "ChildContent", new RenderFragment(BuildExportButton));
        builder.CloseComponent();
    }

    private void BuildDsmTitle(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(16);
        builder.AddComponentParameter(17, "Typo", Typo.h5);
        builder.AddComponentParameter(18, "Color", Color.Primary);
        builder.AddComponentParameter(19, "Style", "font-weight:bold");
        // The null-conditional keeps the title empty while _dsm is null, because AddContent with
        // null renders nothing.
        builder.AddComponentParameter(20, "ChildContent", new RenderFragment(text => text.AddContent(21, _dsm?.FullName)));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(23);
        builder.AddComponentParameter(24, "Typo", Typo.body1);
        builder.AddComponentParameter(25, "Style", "font-weight:bold");
        // If _dsm is null, the whole chain yields null and the line stays blank. Role itself is
        // read without a null check.
        builder.AddComponentParameter(26, "ChildContent", new RenderFragment(text => text.AddContent(27, _dsm?.Role.Name)));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(29);
        builder.AddComponentParameter(30, "Typo", Typo.body1);
        builder.AddComponentParameter(31, "ChildContent", new RenderFragment(text => text.AddContent(32, GetDSMDescription())));
        builder.CloseComponent();
    }

    /// <summary>
    /// The button stays disabled until the DSM has loaded. Because the callback is created with
    /// this component as the receiver, the page re-renders after ExportToCsvAsync completes.
    /// </summary>
    private void BuildExportButton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ProgressButton>(36);
        builder.AddComponentParameter(37, "Disabled", _dsm == null);
        builder.AddComponentParameter(38, "Color", Color.Secondary);
        builder.AddComponentParameter(39, "Variant", Variant.Filled);
        builder.AddComponentParameter(40, "Size", Size.Medium);
        builder.AddComponentParameter(41, "DisableElevation", true);
        builder.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ExportToCsvAsync()));
        builder.AddComponentParameter(43, "InProgressText", "Exporting...");
        builder.AddComponentParameter(44, "Text", "Export Data");
        builder.CloseComponent();
    }

    /// <summary>
    /// The spacer comes first and the metrics item takes 9 of 12 columns from medium screens up.
    /// Together with centered justification, this offsets the row of cards.
    /// </summary>
    private void BuildMetrics(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSpacer>(50);
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(52);
        builder.AddComponentParameter(53, "xs", 12);
        builder.AddComponentParameter(54, "md", 9);
        builder.AddComponentParameter(55, "ChildContent", new RenderFragment(item =>
        {
            item.OpenComponent<MudStack>(56);
            item.AddComponentParameter(57, "Row", true);
            item.AddComponentParameter(58, "ChildContent", new RenderFragment(stack =>
            {
                // Shows four cards: the total dealer count, then one card each for the compliant,
                // not compliant and override counts from _dsm. Each status card takes its color
                // from that status and its label from an EvaluationStatusChip for the same status
                // id.
                stack.OpenComponent<MetricCard>(59);
                stack.AddComponentParameter(60, "Color", (Color?)Color.Secondary);
                stack.AddComponentParameter(61, "Metric", _dsm?.TotalDealers);
                stack.AddComponentParameter(62, "ChildContent", new RenderFragment(card => card.AddContent(63, "Total Dealers")));
                stack.CloseComponent();

                stack.OpenComponent<MetricCard>(65);
                stack.AddComponentParameter(66, "ColorHex", EvaluationStatuses.Compliant.GetStatusColorHexCode());
                stack.AddComponentParameter(67, "Metric", _dsm?.Compliant);
                stack.AddComponentParameter(68, "ChildContent", new RenderFragment(card =>
                {
                    card.OpenComponent<EvaluationStatusChip>(69);
                    card.AddComponentParameter(70, "EvaluationStatusId", EvaluationStatuses.Compliant.Value);
                    card.AddComponentParameter(71, "ChildContent", new RenderFragment(chip => chip.AddContent(72, "Compliant")));
                    card.CloseComponent();
                }));
                stack.CloseComponent();

                stack.OpenComponent<MetricCard>(74);
                stack.AddComponentParameter(75, "ColorHex", EvaluationStatuses.NotCompliant.GetStatusColorHexCode());
                stack.AddComponentParameter(76, "Metric", _dsm?.NotCompliant);
                stack.AddComponentParameter(77, "ChildContent", new RenderFragment(card =>
                {
                    card.OpenComponent<EvaluationStatusChip>(78);
                    card.AddComponentParameter(79, "EvaluationStatusId", EvaluationStatuses.NotCompliant.Value);
                    card.AddComponentParameter(80, "ChildContent", new RenderFragment(chip => chip.AddContent(81, "Not Compliant")));
                    card.CloseComponent();
                }));
                stack.CloseComponent();

                stack.OpenComponent<MetricCard>(83);
                stack.AddComponentParameter(84, "ColorHex", EvaluationStatuses.Override.GetStatusColorHexCode());
                stack.AddComponentParameter(85, "Metric", _dsm?.Override);
                stack.AddComponentParameter(86, "ChildContent", new RenderFragment(card =>
                {
                    card.OpenComponent<EvaluationStatusChip>(87);
                    card.AddComponentParameter(88, "EvaluationStatusId", EvaluationStatuses.Override.Value);
                    card.AddComponentParameter(89, "ChildContent", new RenderFragment(chip => chip.AddContent(90, "Override")));
                    card.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows the filter grid and the dealer table in two separate papers. This fragment is reached
    /// only when _dsm is non-null.
    /// </summary>
    private void BuildDealerList(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(97);
        builder.AddComponentParameter(98, "Elevation", 0);
        builder.AddComponentParameter(99, "Class", "p-4");
        builder.AddComponentParameter(100, "ChildContent", new RenderFragment(paper =>
        {
            paper.OpenComponent<MudGrid>(101);
            paper.AddComponentParameter(102, "Spacing", 2);
            paper.AddComponentParameter(103, "ChildContent", new RenderFragment(BuildFilters));
            paper.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(164);
        builder.AddComponentParameter(165, "Elevation", 0);
        builder.AddComponentParameter(166, "Square", true);
        builder.AddComponentParameter(167, "Outlined", false);
        builder.AddComponentParameter(168, "Class", "mt-1 p-4 paper-body");
        builder.AddComponentParameter(169, "ChildContent", new RenderFragment(BuildDealerTable));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the dealer autocomplete and an empty half-width item on the first row, then the
    /// status and level pickers and any role-specific geography picker.
    /// </summary>
    private void BuildFilters(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(104);
        builder.AddComponentParameter(105, "xs", 12);
        builder.AddComponentParameter(106, "md", 6);
        builder.AddComponentParameter(107, "ChildContent", new RenderFragment(item =>
        {
            item.OpenComponent<MudAutocomplete<DealerViewModel>>(108);
            // The chosen dealer shows as its name. Its search and selection run through
            // OnDealerSearchAsync and OnDealerSelect.
            item.AddComponentParameter(109, "ToStringFunc", new Func<DealerViewModel, string>(d => d.DealerName));
            item.AddComponentParameter(110, "Class", "lorneren-input");
            item.AddComponentParameter(111, "Label", "Search by Dealer Name or Number");
            item.AddComponentParameter(112, "HelperText", "Enter at least two characters");
            item.AddComponentParameter(113, "HelperTextOnFocus", true);
            item.AddComponentParameter(114, "Adornment", Adornment.End);
            item.AddComponentParameter(115, "Immediate", true);
            item.AddComponentParameter(116, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<DealerViewModel>>>(OnDealerSearchAsync));
            item.AddComponentParameter(117, "ValueChanged", EventCallback.Factory.Create<DealerViewModel>(this, OnDealerSelect));
            // Searches start only after two characters and 300 ms without typing, which matches
            // the helper text. Clearing the field or emptying the text resets the value.
            item.AddComponentParameter(118, "ShowProgressIndicator", true);
            item.AddComponentParameter(119, "ProgressIndicatorColor", Color.Secondary);
            item.AddComponentParameter(120, "MinCharacters", 2);
            item.AddComponentParameter(121, "Clearable", true);
            item.AddComponentParameter(122, "ResetValueOnEmptyText", true);
            item.AddComponentParameter(123, "DebounceInterval", 300);
            item.AddComponentParameter(124, "Variant", Variant.Filled);
            item.AddComponentParameter(125, "Margin", Margin.Dense);
            // Raw SVG path markup used as the end adornment icon.
            item.AddComponentParameter(126, "AdornmentIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
            item.AddComponentParameter(127, "IconSize", Size.Medium);
            item.AddComponentParameter(128, "NoItemsTemplate", new RenderFragment(noItems =>
            {
                noItems.OpenComponent<MudText>(129);
                noItems.AddComponentParameter(130, "Align", Align.Center);
                noItems.AddComponentParameter(131, "Class", "px-4 py-1");
                noItems.AddComponentParameter(132, "ChildContent", new RenderFragment(text => text.AddContent(133, "No items found")));
                noItems.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        // This item has no content. At medium width it fills the other half of the row, so the
        // pickers start on a new line.
        builder.OpenComponent<MudItem>(135);
        builder.AddComponentParameter(136, "xs", 12);
        builder.AddComponentParameter(137, "md", 6);
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(139);
        builder.AddComponentParameter(140, "xs", 6);
        builder.AddComponentParameter(141, "sm", 3);
        builder.AddComponentParameter(142, "ChildContent", new RenderFragment(item =>
        {
            item.OpenComponent<EvaluationStatusPicker>(143);
            item.AddComponentParameter(144, "SelectedStatusesChanged", EventCallback.Factory.Create<IEnumerable<EvaluationStatuses>>(this, SelectedStatusesChanged));
            // The status filter leaves out the in-process option, which matches the table's
            // last-evaluation status filter.
            item.AddComponentParameter(145, "IncludeInProcess", false);
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(147);
        builder.AddComponentParameter(148, "xs", 6);
        builder.AddComponentParameter(149, "sm", 3);
        builder.AddComponentParameter(150, "ChildContent", new RenderFragment(item =>
        {
            item.OpenComponent<LevelPicker>(151);
            item.AddComponentParameter(152, "SelectedLevelsChanged", EventCallback.Factory.Create<IEnumerable<Levels>>(this, SelectedLevelsChanged));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        // A national DSM gets a combined zone and district picker that feeds both selections. A
        // zone DSM gets a district picker limited to its own zone. Any other role gets no
        // geography picker, so its zone and district selections stay empty and the DSM's own ids
        // drive the filters.
        if (_dsm.Role == Roles.NationalDSM)
        {
            builder.OpenComponent<ZoneAndDistrictPicker>(153);
            builder.AddComponentParameter(154, "SelectedDistrictsChanged", EventCallback.Factory.Create<IEnumerable<DistrictViewModel>>(this, SelectedDistrictsChanged));
            builder.AddComponentParameter(155, "SelectedZonesChanged", EventCallback.Factory.Create<IEnumerable<ZoneViewModel>>(this, SelectedZonesChanged));
            builder.CloseComponent();
        }
        else if (_dsm.Role == Roles.ZoneDSM)
        {
            builder.OpenComponent<MudItem>(156);
            builder.AddComponentParameter(157, "xs", 6);
            builder.AddComponentParameter(158, "sm", 3);
            builder.AddComponentParameter(159, "ChildContent", new RenderFragment(item =>
            {
                item.OpenComponent<DistrictPicker>(160);
                item.AddComponentParameter(161, "SelectedDistrictsChanged", EventCallback.Factory.Create<IEnumerable<DistrictViewModel>>(this, SelectedDistrictsChanged));
                // A zone DSM with no zone passes an empty zone list to the picker.
                item.AddComponentParameter(162, "Zones", _dsm.Zone == null ? Array.Empty<ZoneViewModel>() : new[] { _dsm.Zone });
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Shows the server-paged table. It starts at 25 rows with the pager offering 10, 25, 50 and
    /// 100. Rows come from the curried RowTemplate fragment, and the reference capture at the end
    /// keeps _table pointing at the rendered instance so the filter handlers can reload it.
    /// </summary>
    private void BuildDealerTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<DealerViewModel>>(170);
        builder.AddComponentParameter(171, "MultiSelection", false);
        builder.AddComponentParameter(172, "ServerData", new Func<TableState, CancellationToken, Task<TableData<DealerViewModel>>>(ServerReload));
        builder.AddComponentParameter(173, "SortLabel", "Sort By");
        builder.AddComponentParameter(174, "Hover", true);
        builder.AddComponentParameter(175, "Elevation", 0);
        builder.AddComponentParameter(176, "RowsPerPage", 25);
        builder.AddComponentParameter(177, "Dense", true);
        builder.AddComponentParameter(178, "FixedHeader", true);
        builder.AddComponentParameter(179, "LoadingProgressColor", Color.Primary);
        builder.AddComponentParameter(180, "Bordered", true);
        builder.AddComponentParameter(181, "Outlined", false);
        builder.AddComponentParameter(182, "Striped", true);
        builder.AddComponentParameter(183, "HorizontalScrollbar", true);
        builder.AddComponentParameter(184, "Square", true);
        builder.AddComponentParameter(185, "HeaderContent", new RenderFragment(BuildTableHeader));
        // Wraps BuildTableRow so that each dealer produces its own row fragment.
        builder.AddComponentParameter(219, "RowTemplate", new RenderFragment<DealerViewModel>(dealer => row => BuildTableRow(row, dealer)));
        builder.AddComponentParameter(269, "NoRecordsContent", new RenderFragment(noRecords =>
        {
            noRecords.OpenComponent<MudText>(270);
            noRecords.AddComponentParameter(271, "ChildContent", new RenderFragment(text => text.AddContent(272, "No matching records found")));
            noRecords.CloseComponent();
        }));
        builder.AddComponentParameter(273, "LoadingContent", new RenderFragment(loading =>
        {
            loading.OpenComponent<MudText>(274);
            loading.AddComponentParameter(275, "ChildContent", new RenderFragment(text => text.AddContent(276, "Loading...")));
            loading.CloseComponent();
        }));
        builder.AddComponentParameter(277, "PagerContent", new RenderFragment(pager =>
        {
            pager.OpenComponent<MudTablePager>(278);
            pager.AddComponentParameter(279, "PageSizeOptions", new[] { 10, 25, 50, 100 });
            pager.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(280, table => _table = (MudTable<DealerViewModel>)table);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each SortLabel becomes state.SortLabel in ServerReload's OrderBy. The dealer column starts
    /// ascending. The zone and district headers use the same role conditions as BuildTableRow so
    /// headers and cells line up.
    /// </summary>
    private void BuildTableHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(186);
        builder.AddComponentParameter(187, "SortLabel", DealerViewModel.DealerSort.Label);
        builder.AddComponentParameter(188, "TextAlign", "left");
        builder.AddComponentParameter(189, "InitialDirection", MudBlazor.SortDirection.Ascending);
        builder.AddComponentParameter(190, "ChildContent", new RenderFragment(header => header.AddContent(191, "Dealer")));
        builder.CloseComponent();

        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(193);
        builder.AddComponentParameter(194, "SortLabel", DealerViewModel.LevelSort.Label);
        builder.AddComponentParameter(195, "ChildContent", new RenderFragment(header => header.AddContent(196, "Level")));
        builder.CloseComponent();

        if (_dsm.Role == Roles.NationalDSM)
        {
            builder.OpenComponent<SortableMudHeader<DealerViewModel>>(197);
            builder.AddComponentParameter(198, "SortLabel", DealerViewModel.SalesZoneSort.Label);
            builder.AddComponentParameter(199, "ChildContent", new RenderFragment(header => header.AddContent(200, "Zone")));
            builder.CloseComponent();
        }

        if (_dsm.Role == Roles.NationalDSM || _dsm.Role == Roles.ZoneDSM)
        {
            builder.OpenComponent<SortableMudHeader<DealerViewModel>>(201);
            builder.AddComponentParameter(202, "SortLabel", DealerViewModel.SalesDistrictSort.Label);
            builder.AddComponentParameter(203, "ChildContent", new RenderFragment(header => header.AddContent(204, "District")));
            builder.CloseComponent();
        }

        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(205);
        builder.AddComponentParameter(206, "SortLabel", DealerViewModel.StateSort.Label);
        builder.AddComponentParameter(207, "ChildContent", new RenderFragment(header => header.AddContent(208, "State")));
        builder.CloseComponent();

        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(210);
        builder.AddComponentParameter(211, "SortLabel", DealerViewModel.DsmEvalDateSort.Label);
        builder.AddComponentParameter(212, "ChildContent", new RenderFragment(header => header.AddContent(213, "Last Eval Date")));
        builder.CloseComponent();

        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(215);
        builder.AddComponentParameter(216, "SortLabel", DealerViewModel.DsmEvalStatusSort.Label);
        builder.AddComponentParameter(217, "ChildContent", new RenderFragment(header => header.AddContent(218, "Last Eval Status")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits one cell per visible header, in the same order and under the same role checks as
    /// BuildTableHeader.
    /// </summary>
    private void BuildTableRow(RenderTreeBuilder builder, DealerViewModel dealer)
    {
        builder.OpenComponent<MudTd>(220);
        builder.AddComponentParameter(221, "Style", "text-align:left;");
        builder.AddComponentParameter(222, "DataLabel", "Dealer");
        builder.AddComponentParameter(223, "ChildContent", new RenderFragment(cell =>
        {
            cell.OpenComponent<MudLink>(224);
            cell.AddComponentParameter(225, "Color", Color.Secondary);
            cell.AddComponentParameter(226, "Class", "mud-table-data");
            // The dealer name links to that dealer's detail route, built from DealerId.
            cell.AddComponentParameter(227, "Href", Web.Shared.Configuration.PageRoutes.Dealers.Detail(dealer.DealerId));
            cell.AddComponentParameter(228, "ChildContent", new RenderFragment(link => link.AddContent(229, dealer.DealerName)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(231);
        builder.AddComponentParameter(232, "Style", "text-align:center");
        builder.AddComponentParameter(233, "DataLabel", "Level");
        builder.AddComponentParameter(234, "ChildContent", new RenderFragment(cell => cell.AddContent(235, dealer.Level)));
        builder.CloseComponent();

        if (_dsm.Role == Roles.NationalDSM)
        {
            builder.OpenComponent<MudTd>(236);
            builder.AddComponentParameter(237, "Style", "text-align:center");
            builder.AddComponentParameter(238, "DataLabel", "Zone");
            builder.AddComponentParameter(239, "ChildContent", new RenderFragment(cell => cell.AddContent(240, dealer.SalesZoneName)));
            builder.CloseComponent();
        }

        if (_dsm.Role == Roles.NationalDSM || _dsm.Role == Roles.ZoneDSM)
        {
            builder.OpenComponent<MudTd>(241);
            builder.AddComponentParameter(242, "Style", "text-align:center");
            builder.AddComponentParameter(243, "DataLabel", "District");
            // Shows the zone name followed directly by the district name. For example, zone "N"
            // and district "3" show "N3".
            builder.AddComponentParameter(244, "ChildContent", new RenderFragment(cell => cell.AddContent(245, $"{dealer.SalesZoneName}{dealer.SalesDistrictName}")));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudTd>(246);
        builder.AddComponentParameter(247, "Style", "text-align:center");
        builder.AddComponentParameter(248, "DataLabel", "State");
        builder.AddComponentParameter(249, "ChildContent", new RenderFragment(cell => cell.AddContent(250, dealer.State)));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(252);
        builder.AddComponentParameter(253, "Style", "text-align:center");
        builder.AddComponentParameter(254, "DataLabel", "Last Eval Date");
        builder.AddComponentParameter(255, "ChildContent", new RenderFragment(cell =>
        {
            // Links to the latest evaluation only when one exists, and otherwise leaves the cell
            // empty. The completed date is formatted as month/day/year with no time-zone
            // conversion, and a null date leaves the link text empty.
            if (dealer.LatestDsmEvaluationId.HasValue)
            {
                cell.OpenComponent<MudLink>(256);
                cell.AddComponentParameter(257, "Color", Color.Secondary);
                cell.AddComponentParameter(258, "Href", Web.Shared.Configuration.PageRoutes.Evaluations.Overview(dealer.LatestDsmEvaluationId.Value));
                cell.AddComponentParameter(259, "ChildContent", new RenderFragment(link => link.AddContent(260, dealer.LatestDsmCompletedDateUtc?.ToString("MM/dd/yyyy"))));
                cell.CloseComponent();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(262);
        builder.AddComponentParameter(263, "Style", "text-align:center");
        builder.AddComponentParameter(264, "DataLabel", "Last Eval Status");
        builder.AddComponentParameter(265, "ChildContent", new RenderFragment(cell =>
        {
            cell.OpenComponent<EvaluationStatusChipNew>(266);
            // A dealer with no status falls back to the no-records status id. The formatter still
            // receives the raw nullable status and both dates so it can build the display text.
            cell.AddComponentParameter(267, "EvaluationStatusId", dealer.LatestDsmEvaluationStatusId ?? EvaluationStatuses.NoRecords.Value);
            cell.AddComponentParameter(268, "StatusDisplay", Formatter.GetEvaluationStatusDisplay(dealer.LatestDsmEvaluationStatusId, dealer.LatestDsmCompletedDateUtc, dealer.LatestDsmEvaluationStatusDateUtc));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
