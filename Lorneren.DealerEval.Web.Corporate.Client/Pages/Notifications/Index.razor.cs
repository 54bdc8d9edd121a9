/*
 * Backs a Blazor page that shows notifications in a server-paged MudTable and filters them by
 * role, zone, district, start-date range and business unit. Each filter handler stores its
 * selection in a field and then awaits a debounced reload, which is built in OnInitializedAsync
 * with a 400 ms window. The reload makes the table call RefreshNotificationViewsAsync, which
 * builds the search query from those fields. Adding and editing are driven by
 * _notificationModelAddEditing. Zone and district choices come from shared Fluxor app state, which
 * is loaded on first visit if it is still empty.
 */
using AutoMapper;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using static Lorneren.DealerEval.Application.Features.Notifications.Queries.GetNotificationViews;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using MudBlazor;

using Route = Microsoft.AspNetCore.Components.RouteAttribute;


namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Notifications;

[@Route("/notifications")]
[Layout(typeof(Shared.MainLayout))]

public partial class Index : FluxorComponent
{
    [Inject] private TimeProvider TimeProvider { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private AuthenticationStateProvider AuthState { get; set; }
    [Inject] public INotificationsService NotificationsService { get; set; }
    [Inject] public IState<AppState> AppState { get; set; }
    [Inject] public IMapper Mapper { get; set; }
    [Inject] public IDateUtilities DateUtilities { get; set; }

    /// <summary>
    /// The debounced refresh calls ReloadServerData on this instance, which makes the table fetch
    /// the current page again through RefreshNotificationViewsAsync.
    /// </summary>
    MudTable<NotificationListViewModel> _table = new ();


    IEnumerable<Roles> _availableRoles => Roles.ListForFiltering();
    IEnumerable<Roles> _selectedRoleFilters = new HashSet<Roles>();


    IEnumerable<ZoneViewModel> _availableZones => AppState.Value.AllZones;
    IEnumerable<ZoneViewModel> _selectedZoneFilters = new HashSet<ZoneViewModel>();


    /// <summary>
    /// Only districts in the selected zones are offered; with no zone selected, every district is
    /// listed. For example, if only zone 2 is selected, only districts whose ZoneId is 2 remain.
    /// </summary>
    IEnumerable<DistrictViewModel> _availableDistricts => AppState.Value.AllDistricts.Where(d => !_selectedZoneFilters.Any() || _selectedZoneFilters.Select(z => z.Id).Contains(d.ZoneId));
    IEnumerable<DistrictViewModel> _selectedDistrictFilters = new HashSet<DistrictViewModel>();

    /// <summary>
    /// A non-null value is the model being added or edited, and null means no editor is active.
    /// </summary>
    NotificationViewModel? _notificationModelAddEditing;
    int _businessUnitId;

    DateRange _selectedDateRangeFilter;
    
    Func<Task> _refreshTableAsync;

    protected override Task OnInitializedAsync()
    {
        // The date filter starts out covering the whole current calendar year.
        _selectedDateRangeFilter = new DateRange(DateUtilities.GetFirstSecondOfCurrentYear(), DateUtilities.GetLastSecondOfCurrentYear());
        // The business unit starts as the one held in app state and is changed later only by
        // SelectedBusinessUnitChangedAsync.
        _businessUnitId = AppState.Value.BusinessUnit.Value;

        _refreshTableAsync = EventThrottler.Debounce(async () =>
        {
            await _table.ReloadServerData();
        },
        TimeSpan.FromMilliseconds(400)
        );

        // Make sure the local zone/district lists in app state are populated.
        if (!AppState.Value.RemoteDataIsInitialized)
        {
            // The dispatch is not awaited, so the zone and district lists can still be empty while
            // the page first renders.
            Dispatcher.Dispatch(new AppStateActions.InitializeRemoteData());
        }

        return base.OnInitializedAsync();
    }

    /// <summary>
    /// MudTable calls this function for server level pagination
    /// </summary>
    /// <param name="state"></param>
    /// <returns></returns>
    async Task<TableData<NotificationListViewModel>> RefreshNotificationViewsAsync(TableState state, CancellationToken cancellationToken)
    {
        // When the selection count equals the available count, an empty list is sent instead of
        // every id. For example, with 5 zones available, selecting all 5 sends [] and selecting 2
        // sends those two ids. Only counts are compared, and the district count depends on the
        // current zone filter.
        List<int> selectedZoneIds = _selectedZoneFilters.Count() == _availableZones.Count() ? new List<int>() : _selectedZoneFilters.Select(z => z.Id).ToList();
        List<int> selectedRoleIds = _selectedRoleFilters.Count() == _availableRoles.Count() ? new List<int>() : _selectedRoleFilters.Select(r => r.Value).ToList();
        List<int> selectedDistrictIds = _selectedDistrictFilters.Count() == _availableDistricts.Count() ? new List<int>() : _selectedDistrictFilters.Select(d => d.Id).ToList();
        

        // OrderBy joins the sort label and the MudBlazor SortDirection name, for example
        // "StartDate Ascending". PageStart is the table's zero-based page index, and either date
        // bound may be null.
        PagedResult<NotificationListViewModel> pagedData = await NotificationsService.SearchAsync(
            new Query
            {
                OrderBy = $"{state.SortLabel} {state.SortDirection}",
                PageStart = state.Page,
                PageSize = state.PageSize,
                ZoneIds = selectedZoneIds,
                RoleIds = selectedRoleIds,
                DistrictIds = selectedDistrictIds,
                MinimumStartDateUtc = _selectedDateRangeFilter?.Start,
                MaximumStartDateUtc = _selectedDateRangeFilter?.End,
                BusinessUnitId = _businessUnitId
            }, cancellationToken);

        // TotalItems is the total across all pages, so the table can work out its page count.
        return new TableData<NotificationListViewModel>() { TotalItems = pagedData.TotalRecords, Items = pagedData.Items };

    }


    /// <summary>
    /// Deletes a notification
    /// </summary>
    /// <param name="notificationToDelete"></param>
    /// <returns></returns>
    async Task DeleteNotificationAsync(NotificationListViewModel notificationToDelete)
    {

        // Show confirmation dialog
        DialogParameters confirmationParameters = new DialogParameters { { "ContentText", "Are you sure you want to permanently delete this notification?" }, { "ButtonText", "Delete" }, { "Color", MudBlazor.Color.Error } };
        // The first await opens the dialog and returns its reference; the second await waits until
        // the user closes it.
        DialogResult confirmationResult = await (await DialogService.ShowAsync<ConfirmationDialog>("Delete notification?", confirmationParameters, Globals.DefaultDialogOptions)).Result;


        // If cancelled exit here
        if (confirmationResult.Canceled)
        {
            return;
        }

        // Else delete message
        await NotificationsService.DeleteNotificationAsync(notificationToDelete.Id, CancellationToken.None);
        await _refreshTableAsync();

        Snackbar.Add("The notification was deleted successfully!", Severity.Success);
            
    }

    /// <summary>
    /// After Add/Edit a notification we set this back to null
    /// Then refresh the table
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    async Task NotificationAddEditModelChanged(NotificationViewModel model)
    {
        // The editor's callback passes back the model, which may be null once editing ends, and
        // the table is reloaded to show any saved changes.
        _notificationModelAddEditing = model;
        await _refreshTableAsync();
    }


    /// <summary>
    /// Show a notification to be edited
    /// </summary>
    /// <param name="notificationToEdit"></param>
    /// <returns></returns>
    async Task ShowEditMessage(NotificationListViewModel notificationToEdit)
    {
        // The list row is mapped to the editable model type and is not edited in place.
        _notificationModelAddEditing = Mapper.Map<NotificationViewModel>(notificationToEdit);
    }

    async Task ShowAddNotificationAsync()
    {
        // A fresh, empty model marks the editor as being in add mode.
        _notificationModelAddEditing = new NotificationViewModel();
    }

    async Task DateFilterChangedAsync(DateRange selectedDateRange)
    {
        // If user clicked nothing then don't update filter
        if (!selectedDateRange.Start.HasValue && !selectedDateRange.End.HasValue)
        {
            // Clearing the picker leaves the previous range in force rather than removing the date
            // filter.
            return;
        }

        _selectedDateRangeFilter = selectedDateRange;
        await _refreshTableAsync();
    }

    async Task RoleFilterChangedAsync(IEnumerable<Roles> selectedRoles)
    {
        _selectedRoleFilters = selectedRoles;
        await _refreshTableAsync();
    }


    async Task ZoneFilterChangedAsync(IEnumerable<ZoneViewModel> selectedZones)
    {
        _selectedZoneFilters = selectedZones;
        await _refreshTableAsync();
    }


    async Task DistrictFilterChangedAsync(IEnumerable<DistrictViewModel> selectedDistricts)
    {
        _selectedDistrictFilters = selectedDistricts;
        await _refreshTableAsync();
    }

    async Task SelectedBusinessUnitChangedAsync(BusinessUnits businessUnit)
    {
        _businessUnitId = businessUnit.Value;
        // Any open editor is closed because its model belonged to the previous business unit.
        _notificationModelAddEditing = null;


        await _refreshTableAsync();
    }

    Color GetColor(int severityId)
    {
        // Severity ids are compared against the NotificationSeverities values; any id not matched
        // here gets Color.Default.
        if (severityId == NotificationSeverities.Error.Value) return Color.Error;
        if (severityId == NotificationSeverities.Warning.Value) return Color.Warning;
        if (severityId == NotificationSeverities.Success.Value) return Color.Success;
        if (severityId == NotificationSeverities.Info.Value) return Color.Info;
        return Color.Default;
    }
}
