/*
 * Lists the questionnaires of one business unit, filtered by role, level and status, and lets the
 * user add, clone, delete and export them as CSV files. OnInitializedAsync takes the starting
 * business unit from the Fluxor AppState, imports a JavaScript module for downloads, and then runs
 * LoadQuestionnaires. Every filter change, business-unit change, successful clone and successful
 * delete runs that same search again with the current filter fields. Both download handlers get
 * bytes from a service and stream them to the browser through the imported module, so they depend
 * on initialization having finished. The page shows a spinner while loading, one list item per
 * questionnaire, or an empty-state alert with a link to the add page.
 */
using System.Text.RegularExpressions;
using Ardalis.SmartEnum;
using AutoMapper;
using Fluxor;
using Lorneren.DealerEval.Application.Common.Models;
using static Lorneren.DealerEval.Application.Features.Questionnaires.Queries.SearchQuestionnaires;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires;

#pragma warning disable CS0618 // Type or member is obsolete

[Authorize]
[Route("/questionnaires")]
[Layout(typeof(Shared.MainLayout))]
public partial class Index : ComponentBase
{
    [Inject] private IQuestionnaireService QuestionnaireService { get; set; }
    [Inject] private IQuestionnaireQuestionService QuestionService { get; set; }
    [Inject] private TimeProvider TimeProvider { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    /// <summary>
    /// Read only once, in OnInitializedAsync, for the starting business unit; later business-unit
    /// changes arrive through the page title component's callback instead.
    /// </summary>
    [Inject] private IState<AppState> State { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private AuthenticationStateProvider AuthState { get; set; }

    /// <summary>
    /// Set in OnInitializedAsync; both download handlers call its downloadFileFromStream function,
    /// so a download before the import completes would have no module to call.
    /// </summary>
    private IJSObjectReference _jsModule;

    /// <summary>
    /// Result of the last search; null until the first load completes, which the render code allows
    /// for with a null-conditional check.
    /// </summary>
    private IList<QuestionnaireList> _questionnaires;
    private IList<Levels> _selectedLevels;
    /// <summary>
    /// Kept as integer values rather than Roles objects so it can be assigned to the query's Roles
    /// field unchanged.
    /// </summary>
    private IList<int> _selectedRoles;
    /// <summary>
    /// Kept as QuestionnaireStatuses objects because the status select is bound to this list
    /// through SelectedValues.
    /// </summary>
    private IList<QuestionnaireStatuses> _selectedStatuses;
    /// <summary>
    /// Messages from the last failed clone or delete, shown by ErrorList; a failure with a null
    /// result sets this to null.
    /// </summary>
    private IList<string> _errors;
    /// <summary>
    /// Read by the render tree: true swaps the list for a spinner, and _isDownloading disables the
    /// Export item and changes its label.
    /// </summary>
    private bool _isLoading;
    private bool _isDownloading;

    /// <summary>
    /// Shown by the selects when nothing is chosen; the multi-select text functions also return a
    /// placeholder once every item is chosen.
    /// </summary>
    private readonly string _rolePlaceholder = "SHOW ALL ROLES";
    private readonly string _typePlaceholder = "SHOW ALL TYPES";
    private readonly string _statusPlaceholder = "SHOW ALL STATUSES";

    /// <summary>
    /// Integer id of the business unit being searched, seeded from AppState and replaced by
    /// OnBusinessUnitChanged.
    /// </summary>
    private int _businessUnitId;

    public Index()
    {
        // Starting filters: no levels, no roles, and the Active and Draft statuses, so the first
        // search only asks for those two statuses.
        _selectedLevels = new List<Levels>();
        _selectedRoles = new List<int>();
        _selectedStatuses = [QuestionnaireStatuses.Active, QuestionnaireStatuses.Draft];
    }

    /// <summary>
    /// Used as the role select's ToStringFunc, so options and selected text show the SmartEnum
    /// Name.
    /// </summary>
    private string GetRoleDisplayText(Roles role)
    {
        return role.Name;
    }

    private string GetStatusDisplayText(QuestionnaireStatuses status)
    {
        return status.Name;
    }

    /// <summary>
    /// The business unit must be set before LoadQuestionnaires runs, because the query reads
    /// _businessUnitId.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _businessUnitId = State.Value.BusinessUnit.Value;

        // Loads the download helper script as an ES module through the JS "import" function; the
        // reference lives for the life of the page.
        _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/downloadScript.js");

        await LoadQuestionnaires();
    }

    private async Task LoadQuestionnaires()
    {
        // Setting the flag and re-rendering before the await lets the spinner show while the
        // search is running.
        _isLoading = true;

        StateHasChanged();

        // PageSize of int.MaxValue asks for every match in one page, ordered by name; levels and
        // statuses are sent as their SmartEnum Value numbers, and roles are sent as they are
        // already stored.
        var request = new Query
        {
            BusinessUnit = _businessUnitId, PageSize = int.MaxValue,
            Levels = _selectedLevels.Select(x => x.Value).ToList(), Roles = _selectedRoles,
            Statuses = _selectedStatuses.Select(x => x.Value).ToList(), OrderBy = "QuestionnaireName",
        };
        var result = await QuestionnaireService.SearchAsync(request);
        // Replaces the whole list, so items removed by a delete or filtered out disappear.
        _questionnaires = result.Items.ToList();

        _isLoading = false;

        // A second explicit render shows the results and removes the spinner, whichever handler
        // called this method.
        StateHasChanged();
    }

    /// <summary>
    /// Called by a list item with the id to clone. Old errors are cleared first so messages from an
    /// earlier failure do not stay on screen. A null result also counts as failure through the ==
    /// true check. On success the list reloads so the copy appears, with no snackbar; on failure
    /// the messages go to ErrorList and an error snackbar is shown.
    /// </summary>
    private async Task OnCloned(Guid questionnaireId)
    {
        _errors?.Clear();

        var results = await QuestionnaireService.CloneQuestionnaireAsync(questionnaireId);

        if (results?.Succeeded == true)
        {
            await LoadQuestionnaires();
        }
        else
        {
            _errors = results?.Messages;
            Snackbar.Add("An error occurred while cloning the questionnaire", Severity.Error);
        }
    }

    /// <summary>
    /// Follows the same flow as OnCloned, except that success shows a confirmation snackbar before
    /// the list reloads without the deleted item.
    /// </summary>
    private async Task OnDeleted(Guid questionnaireId)
    {
        _errors?.Clear();

        var results = await QuestionnaireService.DeleteQuestionnaireAsync(questionnaireId);

        if (results?.Succeeded == true)
        {
            Snackbar.Add("The questionnaire was deleted successfully!", Severity.Success);

            await LoadQuestionnaires();
        }
        else
        {
            _errors = results?.Messages;
            Snackbar.Add("An error occurred while deleting the questionnaire", Severity.Error);
        }
    }

    private void GoToAdd()
    {
        // Navigates within the client app (forceLoad false) and adds a history entry (replace
        // false), so the back button returns here.
        NavigationManager.NavigateTo("/questionnaires/add", false, false);
    }

    /// <summary>
    /// Exports all questionnaires as one CSV. Any exception, from the service or from the JS call,
    /// is caught and reported as a snackbar, and finally always clears the downloading flag. The
    /// byte array is wrapped in a MemoryStream and a DotNetStreamReference so the script can read
    /// it as a stream. Both are disposed once InvokeVoidAsync returns.
    /// </summary>
    private async Task DownloadAll()
    {
        try
        {
            _isDownloading = true;

            var bytes = await QuestionnaireService.DownloadAsync();

            await using var stream = new MemoryStream(bytes);
            using var streamRef = new DotNetStreamReference(stream);

            // The exported file name is fixed, whichever business unit or filters are showing.
            await _jsModule.InvokeVoidAsync("downloadFileFromStream", "Questionnaires.csv", streamRef);
        }
        catch
        {
            Snackbar.Add("An error has occurred while downloading the questionnaires.", Severity.Error);
        }
        finally
        {
            _isDownloading = false;
        }
    }

    /// <summary>
    /// Downloads the questions of one questionnaire. The whole list item is passed in, not just its
    /// id, because its name is needed to build the file name. Errors and the downloading flag are
    /// handled the same way as in DownloadAll.
    /// </summary>
    private async Task OnQuestionDownloaded(QuestionnaireList questionnaire)
    {
        try
        {
            _isDownloading = true;

            var bytes = await QuestionService.DownloadAsync(questionnaire.QuestionnaireId);

            await using var stream = new MemoryStream(bytes);
            using var streamRef = new DotNetStreamReference(stream);

            // Strips the characters matched by InvalidFileNameCharacters from the name; for
            // example "Q1: Sales/Service" becomes "Q1 SalesService.csv".
            var fileName = $"{InvalidFileNameCharacters().Replace(questionnaire.QuestionnaireName, string.Empty)}.csv";

            await _jsModule.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
        }
        catch
        {
            Snackbar.Add("An error has occurred while downloading the questions.", Severity.Error);
        }
        finally
        {
            _isDownloading = false;
        }
    }

    /// <summary>
    /// Called by LevelPicker; the new selection replaces the old one and the search runs again.
    /// </summary>
    private async Task SelectedLevelsChangedAsync(IEnumerable<Levels> arg)
    {
        _selectedLevels = arg.ToList();

        await LoadQuestionnaires();
    }

    private async Task SelectedRolesChangedAsync(IEnumerable<Roles> arg)
    {
        // Roles are reduced to their integer Value before being stored, to match _selectedRoles.
        _selectedRoles = arg.Select(x => x.Value).ToList();

        await LoadQuestionnaires();
    }

    private async Task SelectedStatusesChangedAsync(IEnumerable<QuestionnaireStatuses> arg)
    {
        _selectedStatuses = arg.ToList();

        await LoadQuestionnaires();
    }

    private async Task OnBusinessUnitChanged(BusinessUnits arg)
    {
        // BusinessUnits converts implicitly to int here, the same number AppState exposes through
        // .Value at startup.
        _businessUnitId = arg;

        await LoadQuestionnaires();
    }

    /// <summary>
    /// Supplies the role select's summary text: for example, with two of the filterable roles
    /// chosen it returns their names joined by ", ", and once the count reaches the size of
    /// Roles.ListForFiltering it returns a placeholder string.
    /// </summary>
    private string GetRolesMultiSelectText(List<string> selectedItems)
    {
        return selectedItems.Count >= Roles.ListForFiltering().Count() ? _typePlaceholder : string.Join(", ", selectedItems);
    }

    private string GetStatusesMultiSelectText(List<string> selectedItems)
    {
        // Same rule for statuses, compared against the full QuestionnaireStatuses list that also
        // fills the status select.
        return selectedItems.Count >= SmartEnum<QuestionnaireStatuses>.List.Count() ? _statusPlaceholder : string.Join(", ", selectedItems);
    }

    /// <summary>
    /// Matches backslash, slash, colon, asterisk, question mark, double quote, less-than,
    /// greater-than and pipe; each match is removed from download file names.
    /// </summary>
    [GeneratedRegex(@"[\\/:*?""<>|]")]
    private static partial Regex InvalidFileNameCharacters();

    /// <summary>
    /// Builds the page: a title, a header paper holding the business-unit title, Add New button,
    /// Export menu and three filter controls, then a body paper holding the error list and the
    /// questionnaire list. The integer passed to each builder call is a sequence number that Blazor
    /// uses to match elements between renders, so each one must stay unique and unchanged.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<PageTitle>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder2) => {
            __builder2.AddContent(2, "Questionnaires | ");
            __builder2.AddContent(3, "Lorneren Dealer Evaluation");
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(4, "\r\n\r\n");
        __builder.OpenElement(5, "div");
        __builder.OpenComponent<MudPaper>(6);
        __builder.AddComponentParameter(7, "Elevation", (object)0);
        __builder.AddComponentParameter(8, "Square", (object)true);
        __builder.AddComponentParameter(9, "Class", (object)"p-4 paper-border-bottom");
        __builder.AddAttribute(10, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder2) => {
            __builder2.OpenElement(11, "div");
            __builder2.AddAttribute(12, "class", "d-flex align-items-center justify-content-between");
            __builder2.OpenComponent<Shared.Components.BusinessUnitPageTitle>(13);
            __builder2.AddComponentParameter(14, "Title", (object)"Questionnaires");
            // The title component reports business-unit picks here, which runs
            // OnBusinessUnitChanged and a new search.
            __builder2.AddComponentParameter(15, "SelectedBusinessUnitChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<BusinessUnits>>(EventCallback.Factory.Create<BusinessUnits>(this, OnBusinessUnitChanged)));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(16, "\r\n            ");
            __builder2.OpenElement(17, "div");
            __builder2.AddAttribute(18, "class", "d-flex align-items-center");
            __builder2.OpenComponent<MudButton>(19);
            __builder2.AddComponentParameter(20, "Variant", (object)global::MudBlazor.Variant.Filled);
            __builder2.AddComponentParameter(21, "Color", (object)global::MudBlazor.Color.Primary);
            __builder2.AddComponentParameter(22, "Class", (object)"m-0");
            __builder2.AddComponentParameter(23, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>(this, GoToAdd)));
            __builder2.AddAttribute(24, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder3) => {
                __builder3.AddContent(25, "Add New");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(26, "\r\n                ");
            __builder2.OpenComponent<MudMenu>(27);
            __builder2.AddComponentParameter(28, "Dense", (object)true);
            __builder2.AddComponentParameter(29, "Class", (object)"d-flex align-items-center round no-shadow p-0 ml-2");
            __builder2.AddComponentParameter(30, "Size", (object)global::MudBlazor.Size.Medium);
            // The menu's icon is given as raw SVG path markup.
            __builder2.AddComponentParameter(31, "Icon", (object)"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>");
            __builder2.AddComponentParameter(32, "AnchorOrigin", (object)global::MudBlazor.Origin.BottomRight);
            __builder2.AddComponentParameter(33, "TransformOrigin", (object)global::MudBlazor.Origin.TopRight);
            __builder2.AddComponentParameter(34, "DropShadow", (object)false);
            __builder2.AddAttribute(35, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<MudMenuItem>(36);
                __builder3.AddComponentParameter(37, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>(this, DownloadAll)));
                // Disabled while either kind of download runs, which stops a second export from
                // starting before the first ends.
                __builder3.AddComponentParameter(38, "Disabled", (object)_isDownloading);
                __builder3.AddAttribute(39, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder4) => {
                    __builder4.AddContent(40, _isDownloading ? "Exporting..." : "Export");
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(41, "\r\n        ");
            __builder2.OpenComponent<MudGrid>(42);
            __builder2.AddComponentParameter(43, "Spacing", (object)2);
            __builder2.AddComponentParameter(44, "Class", (object)"mt-4");
            __builder2.AddAttribute(45, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<MudItem>(46);
                __builder3.AddComponentParameter(47, "xs", (object)12);
                __builder3.AddComponentParameter(48, "sm", (object)6);
                __builder3.AddComponentParameter(49, "md", (object)3);
                __builder3.AddAttribute(50, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder4) => {
                    // Unlike the status select, this one is not given SelectedValues, so it starts
                    // with nothing chosen, matching the empty _selectedRoles.
                    __builder4.OpenComponent<MudSelect<Roles>>(51);
                    __builder4.AddComponentParameter(52, "Label", (object)"Filter by Role");
                    __builder4.AddComponentParameter(53, "Class", (object)"lorneren-select");
                    __builder4.AddComponentParameter(54, "MultiSelection", (object)true);
                    __builder4.AddComponentParameter(55, "SelectedValuesChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<IEnumerable<Roles>>>(EventCallback.Factory.Create<IEnumerable<Roles>>(this, SelectedRolesChangedAsync)));
                    __builder4.AddComponentParameter(56, "MultiSelectionTextFunc", (object)new Func<List<string>,string>(GetRolesMultiSelectText));
                    __builder4.AddComponentParameter(57, "SelectAll", (object)true);
                    __builder4.AddComponentParameter(58, "Clearable", (object)true);
                    __builder4.AddComponentParameter(59, "Dense", (object)true);
                    __builder4.AddComponentParameter(60, "Margin", (object)global::MudBlazor.Margin.Dense);
                    __builder4.AddComponentParameter(61, "AnchorOrigin", (object)global::MudBlazor.Origin.BottomCenter);
                    __builder4.AddComponentParameter(62, "Placeholder", (object)_rolePlaceholder);
                    __builder4.AddComponentParameter(63, "Variant", (object)global::MudBlazor.Variant.Filled);
                    __builder4.AddComponentParameter(64, "ToStringFunc", (object)new Func<Roles,string>(GetRoleDisplayText));
                    __builder4.AddAttribute(65, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder5) => {
                        // Options come from Roles.ListForFiltering, the same list
                        // GetRolesMultiSelectText counts against.
                        foreach (var role in Roles.ListForFiltering())
                        {
#pragma warning disable CS0612
                            __builder5.OpenComponent<MudSelectItem<Lorneren.DealerEval.Domain.Data.Server.Enums.Roles>>(66);
                            __builder5.AddComponentParameter(67, "Value", (object)role);
                            __builder5.CloseComponent();
#pragma warning restore CS0612
                        }
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(68, "\r\n            ");
                __builder3.OpenComponent<MudItem>(69);
                __builder3.AddComponentParameter(70, "xs", (object)12);
                __builder3.AddComponentParameter(71, "sm", (object)6);
                __builder3.AddComponentParameter(72, "md", (object)3);
                __builder3.AddAttribute(73, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder4) => {
                    // LevelPicker only reports changes back; the page does not pass its current
                    // level selection to it.
                    __builder4.OpenComponent<Lorneren.DealerEval.Web.Shared.Components.LevelPicker>(74);
                    __builder4.AddComponentParameter(75, "SelectedLevelsChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<IEnumerable<Lorneren.DealerEval.Domain.Data.Server.Enums.Levels>>>(EventCallback.Factory.Create<IEnumerable<Lorneren.DealerEval.Domain.Data.Server.Enums.Levels>>(this, SelectedLevelsChangedAsync)));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(76, "\r\n            ");
                __builder3.OpenComponent<MudItem>(77);
                __builder3.AddComponentParameter(78, "xs", (object)12);
                __builder3.AddComponentParameter(79, "sm", (object)6);
                __builder3.AddComponentParameter(80, "md", (object)3);
                __builder3.AddAttribute(81, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<MudSelect<QuestionnaireStatuses>>(82);
                    __builder4.AddComponentParameter(83, "Label", (object)"Filter by Status");
                    // Binding the starting list makes Active and Draft show as chosen, matching
                    // the statuses used in the first search.
                    __builder4.AddComponentParameter(84, "SelectedValues", (object)_selectedStatuses);
                    __builder4.AddComponentParameter(85, "Class", (object)"lorneren-select");
                    __builder4.AddComponentParameter(86, "MultiSelection", (object)true);
                    __builder4.AddComponentParameter(87, "SelectedValuesChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<IEnumerable<QuestionnaireStatuses>>>(EventCallback.Factory.Create<IEnumerable<QuestionnaireStatuses>>(this, SelectedStatusesChangedAsync)));
                    __builder4.AddComponentParameter(88, "MultiSelectionTextFunc", (object)new Func<List<string>,string>(GetStatusesMultiSelectText));
                    __builder4.AddComponentParameter(89, "SelectAll", (object)true);
                    __builder4.AddComponentParameter(90, "Clearable", (object)true);
                    __builder4.AddComponentParameter(91, "Dense", (object)true);
                    __builder4.AddComponentParameter(92, "Margin", (object)global::MudBlazor.Margin.Dense);
                    __builder4.AddComponentParameter(93, "AnchorOrigin", (object)global::MudBlazor.Origin.BottomCenter);
                    __builder4.AddComponentParameter(94, "Placeholder", (object)_statusPlaceholder);
                    __builder4.AddComponentParameter(95, "Variant", (object)global::MudBlazor.Variant.Filled);
                    __builder4.AddComponentParameter(96, "ToStringFunc", (object)new Func<QuestionnaireStatuses,string>(GetStatusDisplayText));
                    __builder4.AddAttribute(97, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder5) => {
                        // Every QuestionnaireStatuses value becomes an option.
                        foreach (var status in SmartEnum<QuestionnaireStatuses>.List)
                        {
#pragma warning disable CS0612
                            __builder5.OpenComponent<MudSelectItem<Lorneren.DealerEval.Domain.Data.Server.Enums.QuestionnaireStatuses>>(98);
                            __builder5.AddComponentParameter(99, "Value", (object)status);
                            __builder5.CloseComponent();
#pragma warning restore CS0612
                        }
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(100, "\r\n\r\n    ");
        __builder.OpenComponent<MudPaper>(101);
        __builder.AddComponentParameter(102, "Elevation", (object)0);
        __builder.AddComponentParameter(103, "Square", (object)true);
        __builder.AddComponentParameter(104, "Outlined", (object)false);
        __builder.AddComponentParameter(105, "Class", (object)"mt-1 p-4 paper-body");
        __builder.AddAttribute(106, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<MudPaper>(107);
            __builder2.AddComponentParameter(108, "Elevation", (object)0);
            __builder2.AddComponentParameter(109, "Square", (object)true);
            __builder2.AddComponentParameter(110, "Class", (object)"p-0");
            __builder2.AddAttribute(111, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder3) => {
                // Receives _errors as it is, which may be null or empty.
                __builder3.OpenComponent<ErrorList>(112);
                __builder3.AddComponentParameter(113, "Errors", (object)_errors);
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(114, "\r\n\r\n        ");
            __builder2.OpenElement(115, "div");
            // Three cases: the spinner while loading, the list when it holds at least one item,
            // and otherwise the empty-state alert; a null list also falls through to the alert.
            if (_isLoading)
            {
                __builder2.OpenElement(116, "div");
                __builder2.AddAttribute(117, "class", "d-flex justify-content-center py-6");
                __builder2.OpenComponent<MudProgressCircular>(118);
                __builder2.AddComponentParameter(119, "Color", (object)global::MudBlazor.Color.Primary);
                __builder2.AddComponentParameter(120, "Indeterminate", (object)true);
                __builder2.AddComponentParameter(121, "Size", (object)global::MudBlazor.Size.Medium);
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            else if (_questionnaires?.Any() == true)
            {
                foreach (var questionnaire in _questionnaires)
                {
                    // Each item gets the same three handlers; clone and delete report the
                    // questionnaire id, and download reports the whole item so its name can be
                    // used for the file.
                    __builder2.OpenComponent<Questionnaires.Components.QuestionnaireListItem>(122);
                    __builder2.AddComponentParameter(123, "Questionnaire", (object)questionnaire);
                    __builder2.AddComponentParameter(124, "OnClone", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Guid>>(EventCallback.Factory.Create<Guid>(this, OnCloned)));
                    __builder2.AddComponentParameter(125, "OnDelete", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Guid>>(EventCallback.Factory.Create<Guid>(this, OnDeleted)));
                    __builder2.AddComponentParameter(126, "OnDownload", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<QuestionnaireList>>(EventCallback.Factory.Create<QuestionnaireList>(this, OnQuestionDownloaded)));
                    __builder2.CloseComponent();
                }
            }
            else
            {
                __builder2.OpenComponent<MudAlert>(127);
                __builder2.AddComponentParameter(128, "NoIcon", (object)true);
                __builder2.AddComponentParameter(129, "Severity", (object)global::MudBlazor.Severity.Normal);
                __builder2.AddComponentParameter(130, "Variant", (object)global::MudBlazor.Variant.Outlined);
                __builder2.AddComponentParameter(131, "ContentAlignment", (object)global::MudBlazor.HorizontalAlignment.Center);
                __builder2.AddComponentParameter(132, "Class", (object)"p-6");
                __builder2.AddAttribute(133, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder3) => {
                    __builder3.OpenElement(134, "div");
                    __builder3.AddAttribute(135, "style", "font-size: 1rem;");
                    __builder3.AddMarkupContent(136, "\r\n                        No questionnaires found. ");
                    __builder3.OpenComponent<MudLink>(137);
                    // Leads to the same add page as the Add New button in the header.
                    __builder3.AddComponentParameter(138, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>(this, GoToAdd)));
                    __builder3.AddAttribute(139, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder4) => {
                        __builder4.AddContent(140, "Click here");
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(141, " to create a new questionnaire.\r\n                    ");
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
            }
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}

#pragma warning restore CS0618 // Type or member is obsolete
