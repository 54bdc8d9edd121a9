/*
 * Shows one evaluation and lets the user add or remove an override, export it as PDF or CSV, open
 * its log, or resume editing it. On initialization, the component loads the overview through the
 * evaluation service, which also updates the breadcrumb trail, and then imports a JavaScript
 * module that the download methods use to save files. Two flags track running exports and drive
 * the export button label. Expand and collapse requests are passed on as events for subscribers.
 */
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using Lorneren.DealerEval.Web.Shared.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;

public partial class EvaluationOverview : ComponentBase
{
	[Parameter]
	public Guid EvaluationId { get; set; }

	[Parameter]
	public bool ReadOnly { get; set; }
	
	[Parameter]
	public bool CanResume { get; set; }


	public event EventHandler<EventArgs>? OnExpandAll;
	public event EventHandler<EventArgs>? OnCollapseAll;

	[Inject]
	public TimeProvider _timeProvider { get; set; } = null!;
	[Inject]
	private IJSRuntime JSRuntime { get; set; } = null!;
	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;
	[Inject]
	private IEvaluationService _evaluationService { get; set; } = null!;
	[Inject]
	private IDialogService DialogService { get; set; } = null!;
	[Inject]
	private NavigationManager NavigationManager { get; set; } = null!;

	private IJSObjectReference _jsModule = null!;
	private EvaluationOverviewViewModel _evaluationOverview = null!;
	/// <summary>
	/// Copied from EvaluationId once during initialization. The load, the exports, the override
	/// refresh and the log link use this copy, so a later change to the parameter doesn't reach
	/// them.
	/// </summary>
	private Guid _evaluationId;

	/// <summary>
	/// The CSV flag is checked first, so if both exports were running, the label would show the CSV
	/// text.
	/// </summary>
	private string _exportButtonLabel => _csvDownloading switch
	{
		true => "Exporting to CSV...",
		false => _pdfDownloading switch
		{
			true => "Exporting to PDF...",
			false => "Export Data"
		}
	};

	private bool _csvDownloading = false;
	private bool _pdfDownloading = false;

	/// <summary>
	/// The list always holds two items. The second is a placeholder that each successful refresh
	/// replaces at index 1 with the dealer display name.
	/// </summary>
	private readonly List<BreadcrumbItem> _breadcrumbs = new()
	{
		new BreadcrumbItem("Evaluations", "/evaluations"),
		new BreadcrumbItem("Loading...", null, true)
	};


	protected override async Task OnInitializedAsync()
	{
		_evaluationId = EvaluationId;
		await RefreshEvaluationOverviewAsync();

		// Imported after the first load. Both download methods pass this module to
		// FileUtil.SaveAs.
		_jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/saveAsFile.js");
	}


	private async Task ToggleOverrideEvaluationAsync()
	{
		// An evaluation already in Override status opens a "Remove Override" request; any other
		// status opens an "Override" request.
		OverrideRequestType requestType = _evaluationOverview.EvaluationStatusId == EvaluationStatuses.Override.Value
			? OverrideRequestType.Remove
			: OverrideRequestType.Add;

		string dialogTitle = requestType == OverrideRequestType.Add
			? "Override"
			: "Remove Override";
		var parameters = new DialogParameters { { nameof(OverrideRequestModel.RequestType), requestType } };
		var dialogResult = await (await DialogService.ShowAsync<OverrideRequestDialog>(dialogTitle, parameters, OverrideRequestDialog.DefaultOptions)).Result;

		if (dialogResult.Canceled)
		{
			return;
		}

		// A result whose data isn't an OverrideRequestModel ends the method without calling the
		// service.
		if (dialogResult.Data is not OverrideRequestModel overrideRequest)
		{
			return;
		}

		await _evaluationService.AddOverrideRequestAsync(_evaluationOverview.Id, overrideRequest, default);
		// Reloading lets the status, and with it the next toggle direction, reflect the new
		// request.
		await RefreshEvaluationOverviewAsync();
	}

	private async Task RefreshEvaluationOverviewAsync()
	{
		var getOverviewResult = await _evaluationService.GetOverviewAsync(_evaluationId, default);
		if (getOverviewResult.Succeeded)
		{
			_evaluationOverview = getOverviewResult.Data!;
			_breadcrumbs.RemoveAt(1);
			_breadcrumbs.Insert(1, new BreadcrumbItem(_evaluationOverview.DealerDisplay, null, true));
		}
		else
		{
			// The previously loaded overview and breadcrumb stay as they were.
			Snackbar.Add("An error occurred while loading the evaluation", Severity.Error);
		}
	}

	private async Task DownloadPdfAsync()
	{
		_pdfDownloading = true;
		// Rendering before the await shows the "Exporting" label while the file is fetched.
		StateHasChanged();

		byte[] data = await _evaluationService.GetPdfExportAsync(_evaluationId, default);
		string fileName = GetEvaluationExportFileName("pdf");
		await FileUtil.SaveAs(_jsModule, fileName, data);

		_pdfDownloading = false;
		StateHasChanged();
	}

	private async Task DownloadCsvAsync()
	{
		_csvDownloading = true;
		StateHasChanged();

		byte[] data = await _evaluationService.GetCsvExportAsync(_evaluationId, default);
		string fileName = GetEvaluationExportFileName("csv");
		await FileUtil.SaveAs(_jsModule, fileName, data);

		_csvDownloading = false;
		StateHasChanged();
	}

	private void GoToLog()
	{
		NavigationManager.NavigateTo(PageRoutes.Evaluations.History(_evaluationId));
	}
	
	private string GetEvaluationExportFileName(string extension)
	{
		// For dealer "A" and DSM "B", this gives "A - B MM-dd-yyyy.pdf". With an empty DSM name,
		// it gives "A - MM-dd-yyyy.pdf".
		string fileName = $"{_evaluationOverview.DealerName} - {_evaluationOverview.DsmName}";
		if (!string.IsNullOrEmpty(_evaluationOverview.DsmName))
			fileName += " ";
		fileName += $"{_evaluationOverview.CompletedDateUtc:MM-dd-yyyy}.{extension}";
		return fileName;
	}
	
	private void OnExpandAllInternal()
	{
		// Without subscribers, the null-conditional call does nothing.
		OnExpandAll?.Invoke(this, EventArgs.Empty);
	}

	private void OnCollapseAllInternal()
	{
		OnCollapseAll?.Invoke(this, EventArgs.Empty);
	}

	private void OnResumeEvaluation()
	{
		NavigationManager.NavigateTo(PageRoutes.Evaluations.Edit(EvaluationId));
	}
}
