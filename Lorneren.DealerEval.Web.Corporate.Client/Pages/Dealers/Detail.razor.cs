/*
 * Shows one dealer, chosen by the route id, with a server-paged table of that dealer's
 * evaluations. Startup sets the date filter to the current year, loads the dealer, then asks the
 * table to reload. The table calls ServerReload, which builds a search query from the table's sort
 * and paging state and from the date-range and type filters kept in fields. The filter handlers
 * update those fields and reload the table. Users can also request an override on the dealer's
 * most recent non-compliant evaluation and upload dealer photos.
 */
#nullable enable
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using static Lorneren.DealerEval.Application.Features.Evaluations.Queries.SearchEvaluations;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components.DealerImage;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http.Json;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Shared.Configuration;
using System.Linq;
using Fluxor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Dealers
{
    [Layout(typeof(MainLayout))]
    [Route("/dealers/{DealerIdParam:int}")]
    public partial class Detail : ComponentBase
    {
        [Inject] private TimeProvider TimeProvider { get; set; } = null!;
        [Inject] private NavigationManager NavigationManager { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
        [Inject] private IDispatcher Dispatcher { get; set; } = null!;
        [Inject] private IDialogService DialogService { get; set; } = null!;
        [Inject] private HttpClient HttpClient { get; set; } = null!;
        [Inject] private AuthenticationStateProvider AuthState { get; set; } = null!;
        [Inject] private IEvaluationService EvaluationService { get; set; } = null!;
        [Inject] public IDealerService DealerService { get; set; } = null!;
        [Inject] public IDateUtilities DateUtilities { get; set; } = null!;

        /// <summary>
        /// Bound from the int route segment; used to load the dealer and as the sole dealer id in
        /// every evaluation search.
        /// </summary>
        [Parameter] public int DealerIdParam { get; set; }

        private MudTable<EvaluationViewModel> _table = new();

        private DealerViewModel? _dealer;

        /// <summary>
        /// True while an override request and the reloads after it are in progress.
        /// </summary>
        private bool _addingOverride;
        /// <summary>
        /// Set only when the dealer service returns null for the route id.
        /// </summary>
        private bool _notFound;

        /// <summary>
        /// Null sends no date bounds; a range with only one end set sends only that bound.
        /// </summary>
        private MudBlazor.DateRange? _selectedDateRangeFilter;
        /// <summary>
        /// When nothing is selected, an empty type-id list goes into the search filter.
        /// </summary>
        private IEnumerable<EvaluationTypes> _selectedTypes = [];

        protected override async Task OnInitializedAsync()
        {
            // The filter is set before the first RefreshData so the initial table load covers only
            // the current year.
            _selectedDateRangeFilter = new MudBlazor.DateRange(DateUtilities.GetFirstSecondOfCurrentYear(), DateUtilities.GetLastSecondOfCurrentYear());
            await LoadDealerAsync();
            await RefreshData();
        }

        private async Task LoadDealerAsync()
        {
            _dealer = await DealerService.GetAsync(DealerIdParam, CancellationToken.None);
            if (_dealer is null)
            {
                _notFound = true;
            }
        }

        private async Task<TableData<EvaluationViewModel>> ServerReload(TableState state, CancellationToken cancellationToken)
        {
            // With no sort chosen, the table sorts by evaluation date, newest first; for example,
            // a label "X" with SortDirection.Ascending yields OrderBy "X Ascending".
            var sortLabel = state.SortLabel ?? EvaluationViewModel.EvalDateSort.Label;
            var sortDirection = state.SortDirection == SortDirection.None ? SortDirection.Descending : state.SortDirection;

            var result = await EvaluationService.SearchAsync(new Query
            {
                OrderBy = $"{sortLabel} {sortDirection}",
                PageStart = state.Page,
                PageSize = state.PageSize,
                Filters = new()
                {
                    MinimumEvaluationDateTimeUtc = _selectedDateRangeFilter?.Start,
                    MaximumEvaluationDateTimeUtc = _selectedDateRangeFilter?.End,
                    EvaluationTypeIds = _selectedTypes.Select(x => x.Value).ToList(),
                    DealerIds = [DealerIdParam]
                }
            }, cancellationToken);

            // TotalItems is the server's full match count, not the page size, so the table can
            // compute its page count.
            return new TableData<EvaluationViewModel>
            {
                TotalItems = result.TotalRecords,
                Items = result.Items
            };
        }

        private async Task SelectedDateRangeChangedAsync(MudBlazor.DateRange selectedDateRange)
        {
            // A range with both ends cleared is ignored, so the previous range stays in force
            // instead of removing date filtering.
            if (selectedDateRange.Start == null && selectedDateRange.End == null)
            {
                return;
            }
            _selectedDateRangeFilter = selectedDateRange;
            await RefreshData();
        }

        /// <summary>
        /// The reload task is returned directly, so the caller awaits the table refresh.
        /// </summary>
        private Task SelectedEvaluationTypesChanged(IEnumerable<EvaluationTypes> selectedTypes)
        {
            _selectedTypes = selectedTypes;
            return RefreshData();
        }

        private string GetDealerNameDisplay()
        {
            // For example, a dealer named "Acme" with number 42 is displayed as "Acme (#42)".
            return _dealer is not null
                ? $"{_dealer.DealerName} (#{_dealer.DealerNumber})"
                : string.Empty;
        }

        private string GetDealerDescription()
        {
            if (_dealer is null)
            {
                return string.Empty;
            }

            // Business units are joined with a bare comma, while the other parts use ", "; a zone
            // name and its district name are concatenated with no separator.
            var businessUnits = string.Join(",", _dealer.BusinessUnits);
            var level = $"Level {_dealer.Level}";
            var salesDistrict = $"Sales District {_dealer.SalesZoneName}{_dealer.SalesDistrictName}";
            var businessDistrict = $"Business District {_dealer.DbmZoneName}{_dealer.DbmDistrictName}";


            return $"{businessUnits} - {string.Join(", ", [level, salesDistrict, businessDistrict])}";
        }

        private Guid? MostRecentNonCompliantEvaluationId()
        {
            // DBM wins if its latest evaluation is NotCompliant and completed, and the DSM
            // evaluation is either compliant, has no completion date, or finished earlier. When
            // both are NotCompliant with equal completion dates, the DSM evaluation is chosen.
            if(_dealer.LatestDbmEvaluationStatusId == EvaluationStatuses.NotCompliant.Value
               && _dealer.LatestDbmCompletedDateUtc is not null
               && (_dealer.LatestDsmEvaluationStatusId != EvaluationStatuses.NotCompliant.Value
                   || _dealer.LatestDsmCompletedDateUtc is null
                   || _dealer.LatestDbmCompletedDateUtc > _dealer.LatestDsmCompletedDateUtc))
            {
                return _dealer.LatestDbmEvaluationId;
            }

            if(_dealer.LatestDsmEvaluationStatusId == EvaluationStatuses.NotCompliant.Value 
               && _dealer.LatestDsmCompletedDateUtc is not null)
            {
                return _dealer.LatestDsmEvaluationId;
            }

            return null;
        }

        private async Task OverrideEvaluationAsync()
        {
            // Opens the dialog in Add mode.
            var dialog = await DialogService.ShowAsync<OverrideRequestDialog>("Override", new DialogParameters
            {
                { "RequestType", OverrideRequestType.Add }
            }, OverrideRequestDialog.DefaultOptions);

            var result = await dialog.Result;
            if (result.Canceled)
            {
                return;
            }
            // Dialog data that is not an OverrideRequestModel ends the flow without sending a
            // request.
            var data = result.Data as OverrideRequestModel;
            if (data is null)
            {
                return;
            }
            // The target is resolved after the dialog closes, so the user's input is discarded
            // silently if no non-compliant evaluation exists.
            var evaluationId = MostRecentNonCompliantEvaluationId();

            if (evaluationId is null)
            {
                return;
            }

            _addingOverride = true;
            // Rerenders so the busy flag shows before the awaited calls start.
            StateHasChanged();

            await EvaluationService.AddOverrideRequestAsync(evaluationId.Value, data, CancellationToken.None);
            // The dealer and the table reload concurrently; reloading the dealer refreshes the
            // latest-evaluation fields that MostRecentNonCompliantEvaluationId reads.
            await Task.WhenAll(LoadDealerAsync(), RefreshData());
            _addingOverride = false;

        }

        private async Task OnDealerImageChangedAsync(DealerImageChangedEventArgs arg)
        {
            var result = await DealerService.UploadDealerImagesAsync(
            [
                new()
                {
                    // The null-forgiving operator relies on the dealer having loaded before an
                    // image change can fire.
                    DealerId = _dealer!.DealerId,
                    PhotoLargeId = arg.PhotoLarge.ImageId,
                    PhotoLargeContent = arg.PhotoLarge.Content,
                    PhotoLargeContentType = arg.PhotoLarge.ContentType,
                    PhotoLargeFileName = arg.PhotoLarge.FileName,
                    PhotoLargeSize = arg.PhotoLarge.Size,

                    PhotoSmallId = arg.PhotoSmall.ImageId,
                    PhotoSmallContent = arg.PhotoSmall.Content,
                    PhotoSmallContentType = arg.PhotoSmall.ContentType,
                    PhotoSmallFileName = arg.PhotoSmall.FileName,
                    PhotoSmallSize = arg.PhotoSmall.Size
                }
            ], CancellationToken.None);

            // Only a failure is reported; a successful upload shows no message.
            if (!result.Succeeded)
            {
                Snackbar.Add("An error occurred while saving the photo", Severity.Error);
            }
        }


        private async Task RefreshData()
        {
            // The table reload invokes ServerReload with the table's current state, so new filter
            // values apply.
            if (_table is not null)
                await _table.ReloadServerData();
        }
    }
}
