/*
 * Renders a form for composing or editing a notification message and sends it to the notifications
 * service as a create or update command. The parent supplies a NotificationViewModel and is told
 * through NotificationModelChanged when the form closes, which happens by setting the model to
 * null. The input controls write straight into that model, three checkbox flags decide whether the
 * role, zone and district selections go into the command, and the zone and district lists come
 * from the Fluxor AppState. On submit the model is copied into a command and checked by the client
 * validator, and it is sent only when valid; messages from validation or from the service are
 * shown in an ErrorList above the form.
 */
using System.Net.Http;
using System.Net.Http.Json;
using Fluxor;
using FluentValidation.Results;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.Notifications.Commands;
using Lorneren.DealerEval.Application.Features.Notifications.Commands;
using Lorneren.DealerEval.Application.Features.Notifications.Commands;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Notifications.Components;

/// <summary>
/// Builds its markup by hand in BuildRenderTree and the Build* helpers. The numbers passed to the
/// builder are sequence numbers that Blazor uses to diff renders, so each call site must keep a
/// fixed number and none may be reused inside the same builder.
/// </summary>
public class Notification : ComponentBase
{
    /// <summary>
    /// Targeting flags set by the three checkboxes. They show or hide the matching select, and
    /// PopulateNotificationInputValues reads them to decide which id lists reach the command; ids
    /// picked while a flag was on stay in the model but are ignored once it is turned off.
    /// </summary>
    private bool _targetByRole;
    private bool _targetByZone;
    private bool _targetByDistrict;

    /// <summary>
    /// The model being edited, bound two-way with NotificationModelChanged. The render methods
    /// dereference it with the null-forgiving operator, so the form expects a non-null model
    /// whenever it renders.
    /// </summary>
    [Parameter]
    public NotificationViewModel? NotificationModel { get; set; }
    [Parameter]
    public EventCallback<NotificationViewModel?> NotificationModelChanged { get; set; }
    [Inject]
    public IState<AppState> AppState { get; set; } = null!;
    [Inject]
    public IDispatcher AppStateDispatcher { get; set; } = null!;
    [Inject]
    public INotificationsService NotificationService { get; set; } = null!;

    [Inject]
    private TimeProvider TimeProvider { get; set; } = null!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;
    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;
    [Inject]
    private IDialogService DialogService { get; set; } = null!;
    [Inject]
    private HttpClient HttpClient { get; set; } = null!;
    [Inject]
    private AuthenticationStateProvider AuthState { get; set; } = null!;

    /// <summary>
    /// Starts as a plain instance so OnAfterRenderAsync always has an object to call; the reference
    /// capture in BuildFormContent replaces it with the rendered text field.
    /// </summary>
    private MudTextField<string> _messageField = new();
    /// <summary>
    /// Messages shown by the ErrorList. HandleError replaces the whole list and CancelAddEditAsync
    /// empties it.
    /// </summary>
    private IList<string> _errors = [];
    private NotificationCommandClientValidator _notificationCommandValidator = new();
        
    /// <summary>
    /// Every role except LornerenCorporate, so that role can't be offered as a target; also the set
    /// GetRoleNameById looks names up in.
    /// </summary>
    private IEnumerable<Roles> _availableRoles => Roles.List.Where(x => x != Roles.LornerenCorporate);
    private IEnumerable<ZoneViewModel> _availableZones => AppState.Value.AllZones;
    /// <summary>
    /// When at least one zone is selected, only districts in those zones are offered; with no zones
    /// selected, all districts are offered. For example, with zones 1 and 2 selected, a district
    /// whose ZoneId is 3 drops out of the list.
    /// </summary>
    private IEnumerable<DistrictViewModel> _availableDistricts => AppState.Value.AllDistricts.Where(d => NotificationModel?.ZoneIds.Any() != true || NotificationModel.ZoneIds.Contains(d.ZoneId));
        
    /// <summary>
    /// Passed as the hidden parameter of each select's MudItem, so an unchecked target type hides
    /// its select without removing it from the render tree.
    /// </summary>
    private bool _hideRoles => !_targetByRole;
    private bool _hideZones => !_targetByZone;
    private bool _hideDistricts => !_targetByDistrict;
        
    /// <summary>
    /// Asks for the shared zone and district data only if AppState says it has not been loaded yet.
    /// Then it turns each target checkbox on if the incoming model already holds ids of that kind,
    /// so editing an existing targeted notification shows its selections.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (AppState.Value.RemoteDataIsInitialized is false)
        {
            AppStateDispatcher.Dispatch(new AppStateActions.InitializeRemoteData());
        }

        await base.OnInitializedAsync();

        // A null model gives null here, which is not equal to true, so all three flags stay false.
        _targetByDistrict = NotificationModel?.DistrictIds.Any() == true;
        _targetByZone = NotificationModel?.ZoneIds.Any() == true;
        _targetByRole = NotificationModel?.RoleIds.Any() == true;
    }
        
    /// <summary>
    /// Runs after every render, not just the first, so focus is put back on the message field each
    /// time the component renders again.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender) => await _messageField.FocusAsync();

    /// <summary>
    /// Flow for a new notification: fill a create command from the model, validate it locally, and
    /// stop with the validator's messages if it fails. Otherwise it calls the service; on success
    /// it closes the form through CancelAddEditAsync and shows a snackbar, and on failure it shows
    /// the result's messages.
    /// </summary>
    private async Task CreateNotificationAsync()
    {
        var command = new Application.Features.Notifications.Commands.CreateNotification.Command();

        PopulateNotificationInputValues(command);

        if (!ValidateNotificationAddEdit(command, out var errors))
        {
            // ToList materialises the lazy Select built in ValidateNotificationAddEdit into the
            // list type that HandleError stores.
            HandleError(errors.ToList());
            return;
        }

        var result = await NotificationService.CreateNotificationAsync(command, CancellationToken.None);

        if (result?.Succeeded == true)
        {
            // Closing first clears the errors and hands a null model back to the parent before the
            // success message appears.
            await CancelAddEditAsync();

            Snackbar.Add("The message was created successfully!", MudBlazor.Severity.Success);
        }
        else
        {
            HandleError(result);
        }
    }

    /// <summary>
    /// Same flow as CreateNotificationAsync but builds an update command keyed by the model's
    /// NotificationId. It does nothing at all when there is no model, because the id is needed
    /// before anything else.
    /// </summary>
    private async Task EditNotificationAsync()
    {
        if (NotificationModel is null)
        {
            return;
        }

        var command = new Application.Features.Notifications.Commands.UpdateNotification.Command { NotificationId = NotificationModel.NotificationId };

        PopulateNotificationInputValues(command);

        if (!ValidateNotificationAddEdit(command, out var errors))
        {
            HandleError(errors.ToList());
            return;
        }

        var result = await NotificationService.UpdateNotificationAsync(command, CancellationToken.None);

        if (result?.Succeeded == true)
        {
            await CancelAddEditAsync();

            Snackbar.Add("The message was updated successfully!", MudBlazor.Severity.Success);
        }
        else
        {
            HandleError(result);
        }
    }

    /// <summary>
    /// Copies the model's values into either command type through the shared INotificationCommand
    /// interface. Missing dates become default(DateTime) through GetValueOrDefault, so the
    /// validator is what rejects them. BusinessUnitId comes from AppState and expects it to hold a
    /// value. With a null model the command keeps its defaults.
    /// </summary>
    private void PopulateNotificationInputValues(INotificationCommand command)
    {
        if (NotificationModel is null)
        {
            return;
        }

        command.Message = NotificationModel.Message!;
        command.StartDateUtc = NotificationModel.StartDateUtc.GetValueOrDefault();
        command.EndDateUtc = NotificationModel.EndDateUtc.GetValueOrDefault();
        command.NotificationSeverityId = NotificationModel.NotificationSeverityId;
        command.BusinessUnitId = AppState.Value.BusinessUnit!.Value;

        // A target list goes into the command only if its checkbox is on and the selection is not
        // the full available list; selecting everything counts the same as no targeting. For
        // example, with 5 zones available, choosing all 5 leaves ZoneIds unset, while choosing 2
        // copies those 2 ids.
        if (_targetByZone && NotificationModel.ZoneIds.Count() != _availableZones.Count())
        {
            command.ZoneIds = NotificationModel.ZoneIds.ToList();
        }

        if (_targetByRole && NotificationModel.RoleIds.Count() != _availableRoles.Count())
        {
            command.RoleIds = NotificationModel.RoleIds.ToList();
        }

        // The district count is compared against the zone-filtered list from _availableDistricts,
        // so "all districts" means all districts in the selected zones.
        if (_targetByDistrict && NotificationModel.DistrictIds.Count() != _availableDistricts.Count())
        {
            command.DistrictIds = NotificationModel.DistrictIds.ToList();
        }
    }

    /// <summary>
    /// Runs the client-side FluentValidation validator on the filled command. The messages come out
    /// as a deferred sequence, so the caller must enumerate them before the next validation.
    /// </summary>
    private bool ValidateNotificationAddEdit(INotificationCommand command, out IEnumerable<string> errors)
    {
        var result = _notificationCommandValidator.Validate(command);
        errors = result.Errors.Select(e => e.ErrorMessage);

        return result.IsValid;
    }

    /// <summary>
    /// Used both for the Cancel button and after a successful save. It clears the errors, drops the
    /// model and hands null back to the parent through the two-way binding, which is how the form
    /// closes.
    /// </summary>
    private async Task CancelAddEditAsync()
    {
        _errors.Clear();

        NotificationModel = null;

        await NotificationModelChanged.InvokeAsync(NotificationModel);
    }

    /// <summary>
    /// Shows the messages carried by a failed ApiResult from the service.
    /// </summary>
    private void HandleError(ApiResult apiResult) => HandleError(apiResult.Messages);

    /// <summary>
    /// Replaces the displayed errors with the given list instead of adding to it.
    /// </summary>
    private void HandleError(IList<string>? errors)
    {
        _errors = errors!;
    }

    /// <summary>
    /// Label lookups passed as ToStringFunc to the selects. Single expects exactly one match, so
    /// each selected id must be present once in the matching available list.
    /// </summary>
    private string GetRoleNameById(int id) => _availableRoles.Single(r => r.Value == id).Name;
    private string GetZoneNameById(int id) => _availableZones.Single(r => r.Id == id).Name;
    private string GetDistrictNameById(int id) => _availableDistricts.Single(r => r.Id == id).Name;

    /// <summary>
    /// Top level of the markup: the error list first, then a MudGrid whose content comes from
    /// BuildFormContent.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mt-4");
        builder.OpenComponent<ErrorList>(2);
        // The cast fixes the parameter's static type as IEnumerable<string> for the ErrorList's
        // Errors parameter.
        builder.AddComponentParameter(3, "Errors", (IEnumerable<string>)_errors);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<MudGrid>(5);
        builder.AddComponentParameter(6, "Spacing", 2);
        builder.AddComponentParameter(7, "Class", "mt-4");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildFormContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the form in grid items: the message field, the severity picker, start and end date
    /// pickers, the targeting checkboxes, the target selects and the buttons. Each control's
    /// ValueChanged callback writes straight into the model or a flag.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(9);
        builder.AddComponentParameter(10, "xs", 12);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudTextField<string>>(12);
            content.AddComponentParameter(13, "Label", "Message");
            content.AddComponentParameter(14, "Required", true);
            content.AddComponentParameter(15, "Variant", Variant.Filled);
            content.AddComponentParameter(16, "Lines", 4);
            content.AddComponentParameter(17, "Value", NotificationModel!.Message);
            // EventCallback.Factory.Create with this as receiver re-renders this component after
            // the callback runs, so the rest of the form sees the new value.
            content.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NotificationModel!.Message = value));
            // Keeps a reference to the rendered text field so OnAfterRenderAsync can focus it.
            content.AddComponentReferenceCapture(19, field => _messageField = (MudTextField<string>)field);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<NotificationSeverityPicker>(21);
        builder.AddComponentParameter(22, "SelectedSeverityId", NotificationModel!.NotificationSeverityId);
        builder.AddComponentParameter(23, "SelectedSeverityIdChanged", EventCallback.Factory.Create<int>(this, value => NotificationModel!.NotificationSeverityId = value));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(25);
        builder.AddComponentParameter(26, "xs", 3);
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudDatePicker>(28);
            content.AddComponentParameter(29, "Variant", Variant.Filled);
            content.AddComponentParameter(30, "Label", "Start Date");
            content.AddComponentParameter(31, "Required", true);
            content.AddComponentParameter(32, "Editable", true);
            // Both date pickers stop the user picking a day earlier than today's local date as
            // given by the injected TimeProvider.
            content.AddComponentParameter(33, "MinDate", (DateTime?)TimeProvider.GetLocalNow().Date);
            content.AddComponentParameter(34, "T", "DateTime");
            content.AddComponentParameter(35, "Placeholder", "Select Start Date");
            content.AddComponentParameter(36, "Date", NotificationModel!.StartDateUtc);
            content.AddComponentParameter(37, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => NotificationModel!.StartDateUtc = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(39);
        builder.AddComponentParameter(40, "xs", 3);
        builder.AddAttribute(41, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudDatePicker>(42);
            content.AddComponentParameter(43, "Variant", Variant.Filled);
            content.AddComponentParameter(44, "Label", "End Date");
            content.AddComponentParameter(45, "Required", true);
            content.AddComponentParameter(46, "Editable", true);
            content.AddComponentParameter(47, "T", "DateTime");
            content.AddComponentParameter(48, "MinDate", (DateTime?)TimeProvider.GetLocalNow().Date);
            content.AddComponentParameter(49, "Placeholder", "Select End Date");
            content.AddComponentParameter(50, "Date", NotificationModel!.EndDateUtc);
            content.AddComponentParameter(51, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => NotificationModel!.EndDateUtc = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(53);
        builder.AddComponentParameter(54, "xs", 12);
        builder.AddAttribute(55, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(56, "div");
            content.AddAttribute(57, "class", "d-flex flex-row align-items-center");

            content.OpenElement(58, "div");
            content.OpenComponent<MudText>(59);
            content.AddComponentParameter(60, "Style", "font-size: .9rem;");
            content.AddAttribute(61, "ChildContent", (RenderFragment)(text => text.AddContent(62, "Target Message by:")));
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(64, "div");
            content.OpenComponent<MudCheckBox<bool>>(65);
            content.AddComponentParameter(66, "Label", "Role");
            content.AddComponentParameter(67, "Color", Color.Primary);
            content.AddComponentParameter(68, "Size", Size.Small);
            content.AddComponentParameter(69, "Style", "font-size: .9rem;");
            // Turning a checkbox on or off changes only the flag; it shows or hides the matching
            // select on the next render and leaves the model's id list as it is.
            content.AddComponentParameter(70, "Value", _targetByRole);
            content.AddComponentParameter(71, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _targetByRole = value));
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(73, "div");
            content.OpenComponent<MudCheckBox<bool>>(74);
            content.AddComponentParameter(75, "Label", "Zone");
            content.AddComponentParameter(76, "Color", Color.Primary);
            content.AddComponentParameter(77, "Style", "font-size: .9rem;");
            content.AddComponentParameter(78, "Value", _targetByZone);
            content.AddComponentParameter(79, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _targetByZone = value));
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(81, "div");
            content.OpenComponent<MudCheckBox<bool>>(82);
            content.AddComponentParameter(83, "Label", "District");
            content.AddComponentParameter(84, "Color", Color.Primary);
            content.AddComponentParameter(85, "Style", "font-size: .9rem;");
            content.AddComponentParameter(86, "Value", _targetByDistrict);
            content.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _targetByDistrict = value));
            content.CloseComponent();
            content.CloseElement();

            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(89);
        builder.AddComponentParameter(90, "xs", 12);
        builder.AddAttribute(91, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudGrid>(92);
            content.AddAttribute(93, "ChildContent", (RenderFragment)BuildTargetSelects);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(166);
        builder.AddComponentParameter(167, "xs", 12);
        builder.AddAttribute(168, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudStack>(169);
            content.AddComponentParameter(170, "Row", true);
            content.AddComponentParameter(171, "Spacing", 2);
            content.AddAttribute(172, "ChildContent", (RenderFragment)BuildButtons);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds three multi-select lists for roles, zones and districts in that order. Each one reads
    /// its selected ids from the model and writes changes back to the model, lists its options from
    /// the matching _available* property, and is hidden by its flag.
    /// </summary>
    private void BuildTargetSelects(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(94);
        builder.AddComponentParameter(95, "xs", 4);
        builder.AddComponentParameter(96, "hidden", _hideRoles);
        builder.AddAttribute(97, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudSelect<int>>(98);
            content.AddComponentParameter(99, "Label", "Target Message by Role");
            content.AddComponentParameter(100, "Class", "lorneren-select");
            content.AddComponentParameter(101, "MultiSelection", true);
            content.AddComponentParameter(102, "SelectAll", true);
            content.AddComponentParameter(103, "Clearable", true);
            content.AddComponentParameter(104, "Dense", true);
            content.AddComponentParameter(105, "Margin", Margin.Dense);
            content.AddComponentParameter(106, "Placeholder", "Show All Roles");
            content.AddComponentParameter(107, "AnchorOrigin", Origin.BottomCenter);
            content.AddComponentParameter(108, "Variant", Variant.Filled);
            content.AddComponentParameter(109, "ToStringFunc", new Func<int, string>(GetRoleNameById));
            content.AddComponentParameter(110, "SelectedValues", NotificationModel!.RoleIds);
            // Replaces the model's whole RoleIds sequence with the select's new selection instead
            // of editing it in place.
            content.AddComponentParameter(111, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<int>>(this, value => NotificationModel!.RoleIds = value));
            content.AddAttribute(112, "ChildContent", (RenderFragment)(items =>
            {
                foreach (var role in _availableRoles)
                {
                    items.OpenComponent<MudSelectItem<int>>(113);
                    items.AddComponentParameter(114, "Value", role.Value);
                    items.AddAttribute(115, "ChildContent", (RenderFragment)(text => text.AddContent(116, role.Name)));
                    items.CloseComponent();
                }
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(118);
        builder.AddComponentParameter(119, "xs", 4);
        builder.AddComponentParameter(120, "hidden", _hideZones);
        builder.AddAttribute(121, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudSelect<int>>(122);
            content.AddComponentParameter(123, "Label", "Target Message by Zone");
            content.AddComponentParameter(124, "Class", "lorneren-select");
            content.AddComponentParameter(125, "MultiSelection", true);
            content.AddComponentParameter(126, "SelectAll", true);
            content.AddComponentParameter(127, "Clearable", true);
            content.AddComponentParameter(128, "Dense", true);
            content.AddComponentParameter(129, "Margin", Margin.Dense);
            content.AddComponentParameter(130, "Placeholder", "Show All Zones");
            content.AddComponentParameter(131, "AnchorOrigin", Origin.BottomCenter);
            content.AddComponentParameter(132, "Variant", Variant.Filled);
            content.AddComponentParameter(133, "ToStringFunc", new Func<int, string>(GetZoneNameById));
            content.AddComponentParameter(134, "SelectedValues", NotificationModel!.ZoneIds);
            // Changing the zone selection also changes the district options on the next render,
            // because _availableDistricts filters on ZoneIds.
            content.AddComponentParameter(135, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<int>>(this, value => NotificationModel!.ZoneIds = value));
            content.AddAttribute(136, "ChildContent", (RenderFragment)(items =>
            {
                foreach (var zone in _availableZones)
                {
                    items.OpenComponent<MudSelectItem<int>>(137);
                    items.AddComponentParameter(138, "Value", zone.Id);
                    items.AddAttribute(139, "ChildContent", (RenderFragment)(text => text.AddContent(140, zone.Name)));
                    items.CloseComponent();
                }
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(142);
        builder.AddComponentParameter(143, "xs", 4);
        builder.AddComponentParameter(144, "hidden", _hideDistricts);
        builder.AddAttribute(145, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudSelect<int>>(146);
            content.AddComponentParameter(147, "Label", "Target Message by District");
            content.AddComponentParameter(148, "Class", "lorneren-select");
            content.AddComponentParameter(149, "MultiSelection", true);
            content.AddComponentParameter(150, "SelectAll", true);
            content.AddComponentParameter(151, "Clearable", true);
            content.AddComponentParameter(152, "Dense", true);
            content.AddComponentParameter(153, "Margin", Margin.Dense);
            content.AddComponentParameter(154, "Placeholder", "Show All Districts");
            content.AddComponentParameter(155, "AnchorOrigin", Origin.BottomCenter);
            content.AddComponentParameter(156, "Variant", Variant.Filled);
            content.AddComponentParameter(157, "ToStringFunc", new Func<int, string>(GetDistrictNameById));
            content.AddComponentParameter(158, "SelectedValues", NotificationModel!.DistrictIds);
            content.AddComponentParameter(159, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<int>>(this, value => NotificationModel!.DistrictIds = value));
            content.AddAttribute(160, "ChildContent", (RenderFragment)(items =>
            {
                foreach (var district in _availableDistricts)
                {
                    items.OpenComponent<MudSelectItem<int>>(161);
                    items.AddComponentParameter(162, "Value", district.Id);
                    // Each district option's text is its zone name followed directly by the
                    // district name.
                    items.AddAttribute(163, "ChildContent", (RenderFragment)(text => text.AddContent(164, district.ZoneName + district.Name)));
                    items.CloseComponent();
                }
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// A spacer pushes the buttons to the right. Cancel closes the form without saving, and the
    /// second button depends on whether the model is new.
    /// </summary>
    private void BuildButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSpacer>(173);
        builder.CloseComponent();

        builder.OpenElement(175, "div");

        builder.OpenComponent<MudButton>(176);
        builder.AddComponentParameter(177, "Variant", Variant.Outlined);
        builder.AddComponentParameter(178, "Color", Color.Primary);
        builder.AddComponentParameter(179, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAddEditAsync));
        builder.AddAttribute(180, "ChildContent", (RenderFragment)(text => text.AddContent(181, "Cancel")));
        builder.CloseComponent();

        // A NotificationId below 1 marks a notification that has not been saved yet, so it gets
        // Post Message and the create flow; any other id gets Update Message and the update flow.
        if (NotificationModel!.NotificationId < 1)
        {
            builder.OpenComponent<MudButton>(182);
            builder.AddComponentParameter(183, "Variant", Variant.Filled);
            builder.AddComponentParameter(184, "Color", Color.Primary);
            builder.AddComponentParameter(185, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateNotificationAsync));
            builder.AddComponentParameter(186, "Class", "ml-2");
            builder.AddAttribute(187, "ChildContent", (RenderFragment)(text => text.AddContent(188, "Post Message")));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudButton>(189);
            builder.AddComponentParameter(190, "Variant", Variant.Filled);
            builder.AddComponentParameter(191, "Color", Color.Primary);
            builder.AddComponentParameter(192, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditNotificationAsync));
            builder.AddComponentParameter(193, "Class", "ml-2");
            builder.AddAttribute(194, "ChildContent", (RenderFragment)(text => text.AddContent(195, "Update Message")));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
