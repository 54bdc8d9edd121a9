/*
 * Renders a MudExpansionPanel whose header shows Name in bold uppercase, then a caption from
 * SelectedValuesDisplayText, and whose body is the caller's ChildContent. Open state is a bindable
 * IsExpanded/IsExpandedChanged pair. The panel's own toggle goes through
 * IsExpandedChangedInternal, which updates the local value before notifying the parent.
 * IsInitiallyExpanded can force the panel open when the component initializes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components.CustomReport;

public class CustomReportParameterPanel : ComponentBase
{
    /// <summary>
    /// The render tree is built by hand with literal sequence numbers so Blazor's diff can match
    /// frames between renders. Each number must stay the same for its call site, so keep the
    /// existing numbers when inserting or moving calls.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudExpansionPanel>(0);
        builder.AddComponentParameter(2, "Expanded", IsExpanded);
        builder.AddComponentParameter(3, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, IsExpandedChangedInternal));
        builder.AddComponentParameter(4, "Class", "mb-0 mt-0 mud-paper-outlined border-b-0 border-r-0 border-l-0");
        builder.AddAttribute(5, "TitleContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.OpenComponent<MudText>(6);
            titleBuilder.AddComponentParameter(7, "Typo", Typo.subtitle1);
            titleBuilder.AddComponentParameter(8, "Style", "text-transform:uppercase;font-weight:bold");
            titleBuilder.AddComponentParameter(9, "Inline", true);
            titleBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(nameBuilder =>
            {
                nameBuilder.AddContent(11, Name);
            }));
            titleBuilder.CloseComponent();
            titleBuilder.AddMarkupContent(12, "\r\n            ");
            titleBuilder.OpenComponent<MudText>(13);
            titleBuilder.AddComponentParameter(14, "Typo", Typo.caption);
            titleBuilder.AddComponentParameter(15, "Color", Color.Primary);
            titleBuilder.AddComponentParameter(16, "Class", "ml-2");
            titleBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(selectionBuilder =>
            {
                // The delegate is called each time this title fragment renders, so the caption
                // follows the caller's current selection. With no delegate supplied, it shows an
                // empty string.
                selectionBuilder.AddContent(18, SelectedValuesDisplayText.Invoke());
            }));
            titleBuilder.CloseComponent();
        }));
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.AddContent(20, ChildContent);
        }));
        builder.CloseComponent();
    }

    [Parameter] public bool IsInitiallyExpanded { get; set; }
    [Parameter] public bool IsExpanded { get; set; }
    [Parameter] public EventCallback<bool> IsExpandedChanged { get; set; }
    /// <summary>
    /// OnInitialized runs once, after the first parameters are set. IsInitiallyExpanded therefore
    /// overrides only that first IsExpanded value, and a later parameter set from the parent
    /// replaces it.
    /// </summary>
    protected override void OnInitialized()
    {
        if (IsInitiallyExpanded)
        {
            IsExpanded = true;
        }
    }

    /// <summary>
    /// IsExpanded is set before the callback runs, so the panel still toggles when no parent binds
    /// IsExpandedChanged; invoking an unassigned EventCallback does nothing.
    /// </summary>
    private Task IsExpandedChangedInternal(bool isExpanded)
    {
        IsExpanded = isExpanded;
        return IsExpandedChanged.InvokeAsync(IsExpanded);
    }

    [Parameter] public string Name { get; set; }
    [Parameter] public Func<string> SelectedValuesDisplayText { get; set; } = () => string.Empty;
    [Parameter] public RenderFragment ChildContent { get; set; }

    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
}
