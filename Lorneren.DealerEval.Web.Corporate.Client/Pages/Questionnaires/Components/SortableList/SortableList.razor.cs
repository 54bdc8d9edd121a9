/*
 * Renders a list of items through a caller-supplied template inside a div, and lets a JavaScript
 * module report when they are reordered. On first render the component imports its companion
 * script and calls init with the container Id, the Group, Pull, Put, Sort, Handle and Filter
 * options, and a .NET reference to itself. When the script reports a new order as a list of id
 * strings, OnSortChangedJS reorders Items to match. It then raises OnSortChanged with the
 * reordered items, the raw ids and this list's ParentId. SortableItem and SortedEventArgs are the
 * data passed along that path.
 */
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using Fluxor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components.SortableList;

public class SortableItem
{
    /// <summary>
    /// Each instance gets a fresh random Key. Its string form is what OnSortChangedJS matches
    /// against the ids reported by the script.
    /// </summary>
    public Guid Key { get; set; } = Guid.NewGuid();
    public string Name { get; set; } = string.Empty;
    public int Id { get; set; }
    public List<SortableItem> Children { get; set; } = [];
    public bool Disabled { get; set; } = false;
    public bool IsQuestion { get; set; } = false;
    public QuestionModel Question { get; set; }

    public int SortOrder { get; set; } = default;
}

/// <summary>
/// ParentId is copied from the list that raised the event, so a shared handler can tell the lists
/// apart.
/// </summary>
public class SortedEventArgs(IList<SortableItem> sortedItems, IList<string> sortedIds, string parentId)
{
    public IList<SortableItem> SortedItems { get; set; } = sortedItems;
    public IList<string> SortedIds { get; set; } = sortedIds;
    public string ParentId { get; set; } = parentId;
}

public class SortableList : ComponentBase
{
    [Parameter] public RenderFragment<SortableItem> SortableItemTemplate { get; set; }
    [Parameter][AllowNull] public IEnumerable<SortableItem> Items { get; set; }
    [Parameter] public EventCallback<SortedEventArgs> OnSortChanged { get; set; }

    [Parameter] public string ParentId { get; set; }

    // Id and Group are assigned a default random GUID, they can also be overridden via the parameter
    [Parameter] public string Id { get; set; } = Guid.NewGuid().ToString();

    [Parameter] public string Group { get; set; } = Guid.NewGuid().ToString();

    [Parameter] public string Pull { get; set; }

    [Parameter] public bool Put { get; set; } = true;

    [Parameter] public bool Sort { get; set; } = true;

    [Parameter] public string Handle { get; set; } = string.Empty;

    [Parameter] public string Filter { get; set; }

    /// <summary>
    /// Created once on first render and handed to the script, which uses it to call
    /// OnSortChangedJS.
    /// </summary>
    DotNetObjectReference<SortableList> selfReference;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", Id);
        // A null Items renders only the empty container div, and so does a missing template.
        if (Items != null)
        {
            foreach (var item in Items)
            {
                if (SortableItemTemplate != null)
                {
                    builder.AddContent(2, SortableItemTemplate(item));
                }
            }
        }
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            selfReference = DotNetObjectReference.Create(this);

            var module = await JSRuntime.InvokeAsync<IJSObjectReference>("import",
                $"./Pages/Questionnaires/Components/SortableList/SortableList.razor.js");
            await module.InvokeAsync<string>("init", Id, Group, Pull, Put, Sort, Handle, Filter, selfReference);
        }
    }

    [JSInvokable]
    public void OnSortChangedJS(List<string> sortedIds)
    {
        // Each item is placed at the index of its Key in sortedIds. For example, keys A, B, C with
        // ids [C, A, B] give indices 1, 2, 0 and the order C, A, B. Items whose key is absent get
        // -1 and move to the front, keeping their relative order because OrderBy is stable.
        var sortedItems = Items.OrderBy(x => sortedIds.IndexOf(x.Key.ToString())).ToList();
        OnSortChanged.InvokeAsync(new SortedEventArgs(sortedItems, sortedIds, ParentId));
    }

    #region Dependency Injectors
    [Inject] private TimeProvider TimeProvider { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private AuthenticationStateProvider AuthState { get; set; }
    #endregion
}
