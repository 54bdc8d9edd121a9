/*
 * Builds a page for choosing custom report parameters and hands them off when the user asks for
 * the report. A set of picker components each report their selection through an EventCallback that
 * stores it in a field. Zone, district, level and state changes are also pushed into dependent
 * pickers through component references captured during rendering. On "Generate Report" the form is
 * validated, every selection is packed into one CustomReportFilters object with matching display
 * text from each picker, and that object is dispatched to the Fluxor store before navigating to
 * the report route.
 */
using Fluxor;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Components.CustomReportBuilder;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Models;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components.CustomReport;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports;

/// <summary>
/// Only authenticated users reach this route, and the page renders inside MainLayout.
/// </summary>
[Authorize]
[Route("/reports/custombuilder")]
[Layout(typeof(Shared.MainLayout))]
public class CustomReportBuilder : ComponentBase
{
    [Inject] private TimeProvider TimeProvider { get; set; } = default!;
    /// <summary>
    /// Used once, to move to the report route after the filters are dispatched.
    /// </summary>
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
    /// <summary>
    /// Receives the SetFilters action; that action is the only way the chosen filters leave this
    /// page, since the navigation URL carries no query string.
    /// </summary>
    [Inject] private IDispatcher Dispatcher { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private HttpClient HttpClient { get; set; } = default!;
    [Inject] private AuthenticationStateProvider AuthState { get; set; } = default!;

    /// <summary>
    /// Assigned by the reference capture in BuildBody, so it stays unset until the first render;
    /// ValidateForm depends on that render having happened.
    /// </summary>
    private MudForm _form = default!;

    /// <summary>
    /// Starts true so the date panel is open on first load; the date picker can change it through
    /// IsExpandedChanged, and ValidateForm sets it back to true when validation fails.
    /// </summary>
    private bool _isDateRangePickerExpanded = true;
    /// <summary>
    /// Stays null until a range is picked; in that case both FromDate and ToDate in the built
    /// filters are null through the null-conditional access.
    /// </summary>
    private DateRange? _selectedDateRange = null;
    /// <summary>
    /// Filled through the date picker's RefChanged callback rather than a direct capture, and used
    /// only to move focus back to the date field after a failed validation.
    /// </summary>
    private ElementReference _dateRangePicker;
    private CustomReportEvaluationStatusPicker _statusPicker = default!;
    /// <summary>
    /// Each selection starts as an empty array, so the Select and Where calls in ValidateForm work
    /// on empty sequences rather than null when nothing is chosen.
    /// </summary>
    private IEnumerable<EvaluationStatuses> _selectedStatuses = [];
    private CustomReportEvaluationTypePicker _typePicker = default!;
    private IEnumerable<EvaluationTypes> _selectedTypes = [];
    private CustomReportLevelPicker _levelPicker = default!;
    private IEnumerable<Levels> _selectedLevels = [];
    private CustomReportZoneByTypePicker _zonePicker = default!;
    private IEnumerable<ZoneByType> _selectedZones = [];
    private CustomReportDistrictByTypePicker _districtPicker = default!;
    private IEnumerable<DistrictViewModel> _selectedDistricts = [];
    /// <summary>
    /// A dealer picked by search is kept apart from the drill-down list and merged with it only
    /// when display text and dealer ids are built.
    /// </summary>
    private DealerViewModel? _selectedSearchDealer = null;
    private CustomReportDealerDrillDownPicker _dealerDrillDownPicker = default!;
    private IEnumerable<DealerViewModel> _selectedDealers = [];
    private CustomReportStatePicker _statePicker = default!;
    private IEnumerable<USStateOrTerritory> _selectedStates = [];
    private bool _includeQuestionsAndResponses;

    private void IsDateRangePickerExpandedChanged(bool isExpanded)
    {
        _isDateRangePickerExpanded = isExpanded;
    }

    /// <summary>
    /// The field is set first so the district picker and the dealer drill-down picker both receive
    /// the same zone sequence; the district picker also gets these zones as its Zones parameter on
    /// the next render.
    /// </summary>
    private void SelectedZonesChanged(IEnumerable<ZoneByType> zones)
    {
        _selectedZones = zones;
        _districtPicker.ZonesChangedInternal(_selectedZones);
        _dealerDrillDownPicker.ZonesChanged(_selectedZones);
    }

    /// <summary>
    /// Districts, levels and states all feed the dealer drill-down picker, so each change is
    /// forwarded to it right after being stored.
    /// </summary>
    private void SelectedDistrictsChanged(IEnumerable<DistrictViewModel> districts)
    {
        _selectedDistricts = districts;
        _dealerDrillDownPicker.DistrictsChanged(_selectedDistricts);
    }

    private void SelectedLevelsChanged(IEnumerable<Levels> levels)
    {
        _selectedLevels = levels;
        _dealerDrillDownPicker.LevelsChanged(_selectedLevels);
    }

    private void SelectedStatesChanged(IEnumerable<USStateOrTerritory> states)
    {
        _selectedStates = states;
        _dealerDrillDownPicker.StatesChanged(_selectedStates);
    }

    /// <summary>
    /// Nothing is forwarded here; the search dealer only matters when filters and display text are
    /// built.
    /// </summary>
    private void SelectedSearchDealerChanged(DealerViewModel dealer)
    {
        _selectedSearchDealer = dealer;
    }

    /// <summary>
    /// Drill-down results are stored only, because no other picker depends on them.
    /// </summary>
    private void SelectedDealersChanged(IEnumerable<DealerViewModel> dealers)
    {
        _selectedDealers = dealers;
    }

    /// <summary>
    /// Joins the search dealer with the drill-down dealers; Union drops entries that compare equal
    /// under the type's default equality. Example: drill-down dealers named B and A plus a search
    /// dealer named C give "A, B, C", because names are sorted before joining. With no dealers at
    /// all the drill-down picker's default text is returned.
    /// </summary>
    public string GetCustomReportDealerDisplayText()
    {
        var selectedDealers = _selectedDealers.Union(_selectedSearchDealer is null ? [] : new[] { _selectedSearchDealer });
        if (selectedDealers.Any())
        {
            return string.Join(", ", selectedDealers.Select(x => x.DealerName).OrderBy(x => x));
        }

        return CustomReportDealerDrillDownPicker.GetDefaultCustomReportDisplayText();
    }

    /// <summary>
    /// Bound to the Generate Report button. When the form is invalid it reopens the date panel,
    /// moves focus to the date field and stops without dispatching; otherwise it builds the
    /// filters, dispatches them and navigates.
    /// </summary>
    private void ValidateForm()
    {
        _form.Validate();
        if (!_form.IsValid)
        {
            // Setting the flag makes the next render pass IsExpanded true to the date picker, so
            // the panel is open when focus moves to it.
            _isDateRangePickerExpanded = true;
            _dateRangePicker.FocusAsync();
            return;
        }

        #region build filters

        // Each selection becomes a list of ids plus display text read from the picker that owns
        // it. Zones and districts are split by ManagerType: zones (Sales, zone 3) and (DBM, zone
        // 5) give SelectedSalesZoneIds [3] and SelectedDBMZoneIds [5]. Dealer ids use the same
        // union as GetCustomReportDealerDisplayText, so the ids and the text describe the same
        // dealers. ToList runs each query now, so the filters hold plain lists instead of deferred
        // queries over this page's fields.
        var newFilters = new CustomReportFilters
        {
            FromDate = _selectedDateRange?.Start,
            ToDate = _selectedDateRange?.End,
            SelectedEvaluationStatusIds = _selectedStatuses.Select(x => x.Value).ToList(),
            SelectedEvaluationStatusesDisplayText = _statusPicker.GetCustomReportDisplayText(),
            SelectedEvaluationTypeIds = _selectedTypes.Select(x => x.Value).ToList(),
            SelectedEvaluationTypesDisplayText = _typePicker.GetCustomReportDisplayText(),
            SelectedSalesZoneIds = _selectedZones.Where(x => x.Type == ManagerType.Sales).Select(x => x.Zone.Id).ToList(),
            SelectedDBMZoneIds = _selectedZones.Where(x => x.Type == ManagerType.DBM).Select(x => x.Zone.Id).ToList(),
            SelectedZoneIdsDisplayText = _zonePicker.GetCustomReportDisplayText(),
            SelectedDealerIds = _selectedDealers.Union(_selectedSearchDealer is null ? [] : new[] { _selectedSearchDealer }).Select(x => x.DealerId).ToList(),
            SelectedDealerIdsDisplayText = GetCustomReportDealerDisplayText(),
            SelectedSalesDistrictIds = _selectedDistricts.Where(x => x.Type == ManagerType.Sales).Select(x => x.Id).ToList(),
            SelectedDBMDistrictIds = _selectedDistricts.Where(x => x.Type == ManagerType.DBM).Select(x => x.Id).ToList(),
            SelectedDistrictIdsDisplayText = _districtPicker.GetCustomReportDisplayText(),
            SelectedLevelIds = _selectedLevels.Select(x => x.Value).ToList(),
            SelectedLevelIdsDisplayText = _levelPicker.GetCustomReportDisplayText(),
            SelectedStates = _selectedStates.Select(x => x.Abbreviation).ToList(),
            SelectedStateIdsDisplayText = _statePicker.GetCustomReportDisplayText(),
            IncludeQuestionsAndAnswers = _includeQuestionsAndResponses
        };

        #endregion

        // Dispatch comes before navigation so the new filters are already sent to the store when
        // the report route loads.
        Dispatcher.Dispatch(new CustomReportStateActions.SetFilters(newFilters));
        NavigationManager.NavigateTo("/reports/custom");
    }

    /// <summary>
    /// The render tree is written by hand, so each sequence number is a fixed constant that must
    /// stay unique and unchanged for Blazor's diffing; gaps between numbers are allowed. It renders
    /// the page title, a header paper and a body paper.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "Reports | ");
            title.AddContent(3, "Lorneren Dealer Evaluation");
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(5);
        builder.AddAttribute(6, "Elevation", 0);
        builder.AddAttribute(7, "Square", true);
        builder.AddAttribute(8, "Class", "p-4 paper-border-bottom");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildHeader);
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(43);
        builder.AddAttribute(44, "Elevation", 0);
        builder.AddAttribute(45, "Square", true);
        builder.AddAttribute(46, "Outlined", false);
        builder.AddAttribute(47, "Class", "mt-1 p-4 paper-body");
        builder.AddAttribute(48, "ChildContent", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out a two-column grid whose items stack at full width on extra-small screens and split
    /// into halves from sm upward.
    /// </summary>
    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(10);
        builder.AddAttribute(11, "Spacing", 1);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(13);
            grid.AddAttribute(14, "xs", 12);
            grid.AddAttribute(15, "sm", 6);
            grid.AddAttribute(16, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<AppPageTitle>(17);
                item.AddAttribute(18, "Title", "Reports");
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(20);
            grid.AddAttribute(21, "xs", 12);
            grid.AddAttribute(22, "sm", 6);
            grid.AddAttribute(23, "Class", "d-flex justify-sm-end gap-2");
            grid.AddAttribute(24, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudButton>(25);
                item.AddAttribute(26, "Color", Color.Primary);
                item.AddAttribute(27, "Variant", Variant.Outlined);
                item.AddAttribute(28, "DropShadow", false);
                // Cancel is a plain link, so leaving through it dispatches nothing and the
                // selections are dropped with the page.
                item.AddAttribute(29, "Href", "/reports");
                item.AddAttribute(30, "Class", "d-flex");
                item.AddAttribute(31, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(32, "Cancel")));
                item.CloseComponent();

                item.OpenComponent<MudButton>(34);
                item.AddAttribute(35, "Color", Color.Primary);
                item.AddAttribute(36, "Variant", Variant.Filled);
                item.AddAttribute(37, "DropShadow", false);
                // Created with this page as receiver, so the page re-renders after ValidateForm
                // runs, which applies the reopened date panel.
                item.AddAttribute(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ValidateForm));
                item.AddAttribute(39, "Class", "d-flex");
                item.AddAttribute(40, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(41, "Generate Report")));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders a heading block and an expansion-panel group holding the form; MultiExpansion lets
    /// several parameter panels stay open together.
    /// </summary>
    private void BuildBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(49);
        builder.AddAttribute(50, "Elevation", 0);
        builder.AddAttribute(51, "Square", true);
        builder.AddAttribute(52, "Outlined", true);
        builder.AddAttribute(53, "Class", "p-4 border-b-0");
        builder.AddAttribute(54, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudText>(55);
            paper.AddAttribute(56, "Typo", Typo.h6);
            paper.AddAttribute(57, "Color", Color.Primary);
            paper.AddAttribute(58, "ChildContent", (RenderFragment)(text => text.AddContent(59, "Generate Custom Report")));
            paper.CloseComponent();

            paper.OpenComponent<MudText>(61);
            paper.AddAttribute(62, "Typo", Typo.body2);
            paper.AddAttribute(63, "ChildContent", (RenderFragment)(text => text.AddContent(64, "Select parameters below to generate a custom report")));
            paper.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudExpansionPanels>(66);
        builder.AddAttribute(67, "MultiExpansion", true);
        builder.AddAttribute(68, "Elevation", 0);
        builder.AddAttribute(69, "Class", "mud-paper-square mud-paper-outlined border-t-0");
        builder.AddAttribute(70, "ChildContent", (RenderFragment)(panels =>
        {
            panels.OpenComponent<MudForm>(71);
            panels.AddAttribute(72, "ChildContent", (RenderFragment)BuildFormContent);
            // This capture is what gives ValidateForm a usable form; it is reassigned each time
            // the form renders.
            panels.AddComponentReferenceCapture(125, value => _form = (MudForm)value);
            panels.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders one panel per parameter, in on-screen order, wiring each picker's change callback to
    /// this page and capturing the references that ValidateForm and the forwarding handlers call
    /// into.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CustomReportDateRangePicker>(73);
        // IsExpanded, SelectedValue and Ref are each paired with a Changed callback, giving
        // two-way binding for the panel state, the chosen range and the focus target.
        builder.AddAttribute(74, "IsExpanded", _isDateRangePickerExpanded);
        builder.AddAttribute(75, "IsExpandedChanged", EventCallback.Factory.Create<bool>(this, IsDateRangePickerExpandedChanged));
        builder.AddAttribute(76, "SelectedValue", _selectedDateRange);
        builder.AddAttribute(77, "SelectedValueChanged", EventCallback.Factory.Create<DateRange>(this, value => { _selectedDateRange = value; }));
        builder.AddAttribute(78, "Ref", _dateRangePicker);
        builder.AddAttribute(79, "RefChanged", EventCallback.Factory.Create<ElementReference>(this, value => { _dateRangePicker = value; }));
        builder.CloseComponent();

        // No reference is captured and no value is passed in; the page learns about this picker
        // only through its callback.
        builder.OpenComponent<CustomReportDealerSearchPicker>(81);
        builder.AddAttribute(82, "SelectedDealerChanged", EventCallback.Factory.Create<DealerViewModel>(this, SelectedSearchDealerChanged));
        builder.CloseComponent();

        builder.OpenComponent<CustomReportLevelPicker>(84);
        builder.AddAttribute(85, "SelectedLevelsChanged", EventCallback.Factory.Create<IEnumerable<Levels>>(this, SelectedLevelsChanged));
        builder.AddComponentReferenceCapture(86, value => _levelPicker = (CustomReportLevelPicker)value);
        builder.CloseComponent();

        builder.OpenComponent<CustomReportEvaluationStatusPicker>(88);
        builder.AddAttribute(89, "IncludeInProcess", false);
        builder.AddAttribute(90, "SelectedStatuses", _selectedStatuses);
        builder.AddAttribute(91, "SelectedStatusesChanged", EventCallback.Factory.Create<IEnumerable<EvaluationStatuses>>(this, value => { _selectedStatuses = value; }));
        builder.AddComponentReferenceCapture(92, value => _statusPicker = (CustomReportEvaluationStatusPicker)value);
        builder.CloseComponent();

        builder.OpenComponent<CustomReportEvaluationTypePicker>(94);
        builder.AddAttribute(95, "SelectedTypes", _selectedTypes);
        builder.AddAttribute(96, "SelectedTypesChanged", EventCallback.Factory.Create<IEnumerable<EvaluationTypes>>(this, value => { _selectedTypes = value; }));
        builder.AddComponentReferenceCapture(97, value => _typePicker = (CustomReportEvaluationTypePicker)value);
        builder.CloseComponent();

        builder.OpenComponent<CustomReportZoneByTypePicker>(99);
        builder.AddAttribute(100, "SelectedZonesChanged", EventCallback.Factory.Create<IEnumerable<ZoneByType>>(this, SelectedZonesChanged));
        builder.AddComponentReferenceCapture(101, value => _zonePicker = (CustomReportZoneByTypePicker)value);
        builder.CloseComponent();

        builder.OpenComponent<CustomReportDistrictByTypePicker>(103);
        // The district picker gets the current zones both as this parameter on every render and
        // through the direct ZonesChangedInternal call when the zones change.
        builder.AddAttribute(104, "Zones", _selectedZones);
        builder.AddAttribute(105, "SelectedDistrictsChanged", EventCallback.Factory.Create<IEnumerable<DistrictViewModel>>(this, SelectedDistrictsChanged));
        builder.AddComponentReferenceCapture(106, value => _districtPicker = (CustomReportDistrictByTypePicker)value);
        builder.CloseComponent();

        builder.OpenComponent<CustomReportStatePicker>(108);
        builder.AddAttribute(109, "SelectedStatesChanged", EventCallback.Factory.Create<IEnumerable<USStateOrTerritory>>(this, SelectedStatesChanged));
        builder.AddComponentReferenceCapture(110, value => _statePicker = (CustomReportStatePicker)value);
        builder.CloseComponent();

        // Rendered last, but its reference is captured during the first render, before any
        // user-driven change callback from an earlier picker can call into it.
        builder.OpenComponent<CustomReportDealerDrillDownPicker>(112);
        builder.AddAttribute(113, "SelectedDealersChanged", EventCallback.Factory.Create<IEnumerable<DealerViewModel>>(this, SelectedDealersChanged));
        builder.AddComponentReferenceCapture(114, value => _dealerDrillDownPicker = (CustomReportDealerDrillDownPicker)value);
        builder.CloseComponent();

        builder.OpenComponent<CustomReportParameterPanel>(116);
        builder.AddAttribute(117, "Name", "Include Questions & Responses in Export Data");
        // Passed as a Func so the panel reads the current switch value each time it needs the
        // text, instead of a string fixed when this render ran.
        builder.AddAttribute(118, "SelectedValuesDisplayText", new Func<string>(() => _includeQuestionsAndResponses ? "Yes" : "No"));
        builder.AddAttribute(119, "ChildContent", (RenderFragment)(panel =>
        {
            // Value and ValueChanged bind the switch to the field that becomes
            // IncludeQuestionsAndAnswers in the built filters.
            panel.OpenComponent<MudSwitch<bool>>(120);
            panel.AddAttribute(121, "Label", "Include Questions and Responses");
            panel.AddAttribute(122, "Color", Color.Primary);
            panel.AddAttribute(123, "Value", _includeQuestionsAndResponses);
            panel.AddAttribute(124, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { _includeQuestionsAndResponses = value; }));
            panel.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
