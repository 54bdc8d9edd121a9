/*
 * Renders a questionnaire's items as up to three nested drag-sortable lists and turns the chosen
 * order into a flat list of keys. BuildRenderTree draws one SortableList for the top level. For
 * any item with children it draws another SortableList inside that item's row, down to a third
 * level. Every list reports reorders to OnChildrenSortChanged, which writes 1-based positions into
 * SortOrder on the matching SortableItem, found anywhere in the Items tree by FindItem. Serialize
 * later reads those SortOrder values back, so it reflects only reorders that have already come
 * through the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Data;
using Fluxor;
using Lorneren.DealerEval.Application.Common;
using Lorneren.DealerEval.Domain.Extensions;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components.SortableList;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components;
public class QuestionnaireSort : ComponentBase
{
    [Inject] private TimeProvider TimeProvider { get; set; } = null!;
    [Inject] NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private HttpClient HttpClient { get; set; } = null!;
    [Inject] private AuthenticationStateProvider AuthState { get; set; } = null!;

    /// <summary>
    /// Root of the item tree that the lists display. OnChildrenSortChanged changes the SortOrder of
    /// items in this tree in place, and Serialize reads them from it. The list objects themselves
    /// are never reordered.
    /// </summary>
    [Parameter]
    public List<SortableItem> Items { get; set; } = new();

    /// <summary>
    /// The integer first argument of each builder call is a fixed sequence number the renderer uses
    /// to match old and new output when diffing. Each one must stay tied to its position in this
    /// method rather than to a loop count or item, so the same number is reused for every item
    /// rendered by a template.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder) {
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class");
            // Top-level list. Its Group and Handle are constants, while each nested list below
            // gets values built from its parent's key.
            __builder.OpenComponent<SortableList.SortableList>(2);
            __builder.AddComponentParameter(3, "Id", "simpleList");
            __builder.AddComponentParameter(4, "Items", RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components.SortableList.SortableItem>>(this.Items));
            __builder.AddComponentParameter(5, "Group", "group-level1");
            __builder.AddComponentParameter(6, "Handle", ".drag-handle");
            __builder.AddComponentParameter(7, "Put", RuntimeHelpers.TypeCheck<bool>(false));
            // Creating the callback with this as receiver makes the component re-render after the
            // handler runs. All three levels share the same handler.
            __builder.AddComponentParameter(8, "OnSortChanged", EventCallback.Factory.Create<SortedEventArgs>(this, OnChildrenSortChanged));
            __builder.AddAttribute(9, "SortableItemTemplate", (RenderFragment<SortableItem>) ((item) => (__builder2) => {
                __builder2.OpenElement(10, "div");
                // Tags each row's wrapper with the item's key.
                __builder2.AddAttribute(11, "data-id", item.Key);
                __builder2.OpenComponent<MudPaper>(12);
                __builder2.AddComponentParameter(13, "Elevation", RuntimeHelpers.TypeCheck<int>(0));
                __builder2.AddComponentParameter(14, "Square", RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.AddComponentParameter(15, "Class", "outline-light mb-4 pt-2 pr-4 pb-4");
                __builder2.AddAttribute(16, "ChildContent", (RenderFragment) ((__builder3) => {
                    __builder3.OpenComponent<MudPaper>(17);
                    __builder3.AddComponentParameter(18, "Class", "p-2 pr-0");
                    __builder3.AddComponentParameter(19, "Square", RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.AddComponentParameter(20, "Elevation", RuntimeHelpers.TypeCheck<int>(0));
                    __builder3.AddAttribute(21, "ChildContent", (RenderFragment) ((__builder4) => {
                        __builder4.OpenElement(22, "div");
                        __builder4.AddAttribute(23, "class", "d-flex align-items-center");
                        __builder4.OpenElement(24, "div");
                        __builder4.AddAttribute(25, "class", "has-cursor-grab");
                        __builder4.OpenElement(26, "div");
                        // The plain class drag-handle matches the top list's Handle selector
                        // .drag-handle. A class selector matches whole class names only, so the
                        // nested rows' drag-handle-<key> classes are not picked up by this
                        // selector.
                        __builder4.AddAttribute(27, "class", "drag-handle mr-2 d-flex align-items-center");
                        __builder4.OpenComponent<MudIcon>(28);
                        __builder4.AddComponentParameter(29, "Icon", RuntimeHelpers.TypeCheck<string>(@"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M11 18c0 1.1-.9 2-2 2s-2-.9-2-2 .9-2 2-2 2 .9 2 2zm-2-8c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0-6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm6 4c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z""/>"));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(30, "\r\n                            ");
                        __builder4.OpenElement(31, "div");
                        __builder4.AddAttribute(32, "class", "flex-grow-1");
                        __builder4.OpenElement(33, "div");
                        // bool.ToString gives True or False, so the class becomes is-question-True
                        // or is-question-False, with the capital letter kept.
                        __builder4.AddAttribute(34, "class", "name-level1 is-question-" + item.IsQuestion.ToString());
                        __builder4.AddContent(35, item.Name);
                        __builder4.CloseElement();
                        __builder4.CloseElement();
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    // A nested list is drawn only when Children is non-null and has at least one
                    // item. Null and empty both render the row alone.
                    if (item.Children?.Any() == true) {
                        {
                            __builder3.OpenElement(36, "div");
                            __builder3.AddAttribute(37, "class", "pl-10");
                            __builder3.OpenComponent<SortableList.SortableList>(38);
                            // Id, ParentId, Group and Handle are all built from the parent item's
                            // key. For a key k this gives Id simpleList-k, Group k and Handle
                            // .drag-handle-k, so each child list has its own group and handle
                            // selector.
                            __builder3.AddComponentParameter(39, "Id", RuntimeHelpers.TypeCheck<string>($"simpleList-{item.Key}"));
                            __builder3.AddComponentParameter(40, "ParentId", RuntimeHelpers.TypeCheck<string>(item.Key.ToString()));
                            __builder3.AddComponentParameter(41, "Group", RuntimeHelpers.TypeCheck<string>(item.Key.ToString()));
                            __builder3.AddComponentParameter(42, "Items", RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components.SortableList.SortableItem>>(item.Children));
                            __builder3.AddComponentParameter(43, "Handle", RuntimeHelpers.TypeCheck<string>($".drag-handle-{item.Key}"));
                            __builder3.AddComponentParameter(44, "Put", RuntimeHelpers.TypeCheck<bool>(false));
                            __builder3.AddComponentParameter(45, "OnSortChanged", EventCallback.Factory.Create<SortedEventArgs>(this, OnChildrenSortChanged));
                            // Template for second-level rows. It follows the same layout as the
                            // top level, but with lighter spacing and its own name class.
                            __builder3.AddAttribute(46, "SortableItemTemplate", (RenderFragment<SortableItem>) ((item2) => (__builder4) => {
                                __builder4.OpenElement(47, "div");
                                __builder4.AddAttribute(48, "data-id", item2.Key);
                                __builder4.OpenComponent<MudPaper>(49);
                                __builder4.AddComponentParameter(50, "Square", RuntimeHelpers.TypeCheck<bool>(true));
                                __builder4.AddComponentParameter(51, "Elevation", RuntimeHelpers.TypeCheck<int>(0));
                                // Only question rows get the outline. Other rows end up with the
                                // class string mt-1 py-1 followed by a trailing space.
                                __builder4.AddComponentParameter(52, "Class", RuntimeHelpers.TypeCheck<string>("mt-1 py-1 " + (item2.IsQuestion ? "outline-light" : "")));
                                __builder4.AddComponentParameter(53, "data-id", item2.Key);
                                __builder4.AddAttribute(54, "ChildContent", (RenderFragment) ((__builder5) => {
                                    __builder5.OpenElement(55, "div");
                                    __builder5.AddAttribute(56, "class", "d-flex align-items-center");
                                    __builder5.OpenElement(57, "div");
                                    __builder5.AddAttribute(58, "class", "has-cursor-grab");
                                    __builder5.OpenElement(59, "div");
                                    // This uses the parent's key (item.Key), not the row's own
                                    // key, so the class matches the Handle selector .drag-handle-k
                                    // given to the enclosing list.
                                    __builder5.AddAttribute(60, "class", $"drag-handle-{item.Key} mr-2 d-flex align-items-center");
                                    __builder5.OpenComponent<MudIcon>(61);
                                    __builder5.AddComponentParameter(62, "Icon", RuntimeHelpers.TypeCheck<string>(@"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M11 18c0 1.1-.9 2-2 2s-2-.9-2-2 .9-2 2-2 2 .9 2 2zm-2-8c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0-6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm6 4c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z""/>"));
                                    __builder5.CloseComponent();
                                    __builder5.CloseElement();
                                    __builder5.CloseElement();
                                    __builder5.AddMarkupContent(63, "\r\n                                                ");
                                    __builder5.OpenElement(64, "div");
                                    __builder5.AddAttribute(65, "class", "flex-grow-1");
                                    __builder5.OpenElement(66, "div");
                                    __builder5.AddAttribute(67, "class", "name-level2 is-question-" + item2.IsQuestion.ToString());
                                    __builder5.AddContent(68, item2.Name);
                                    __builder5.CloseElement();
                                    __builder5.CloseElement();
                                    __builder5.CloseElement();
                                }));
                                __builder4.CloseComponent();
                                // Third level, drawn under the same null-or-empty check as the
                                // second.
                                if (item2.Children?.Any() == true) {
                                    {
                                        __builder4.OpenElement(69, "div");
                                        __builder4.AddAttribute(70, "class", "pl-10");
                                        __builder4.OpenComponent<SortableList.SortableList>(71);
                                        __builder4.AddComponentParameter(72, "Id", RuntimeHelpers.TypeCheck<string>($"simpleList-{item2.Key}"));
                                        __builder4.AddComponentParameter(73, "ParentId", RuntimeHelpers.TypeCheck<string>(item2.Key.ToString()));
                                        __builder4.AddComponentParameter(74, "Put", RuntimeHelpers.TypeCheck<bool>(false));
                                        __builder4.AddComponentParameter(75, "Group", RuntimeHelpers.TypeCheck<string>(item2.Key.ToString()));
                                        __builder4.AddComponentParameter(76, "Items", RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components.SortableList.SortableItem>>(item2.Children));
                                        __builder4.AddComponentParameter(77, "Handle", RuntimeHelpers.TypeCheck<string>($".drag-handle-{item2.Key}"));
                                        __builder4.AddComponentParameter(78, "OnSortChanged", EventCallback.Factory.Create<SortedEventArgs>(this, OnChildrenSortChanged));
                                        // Template for third-level rows. It draws no list for
                                        // item3.Children, so the tree shown stops at three levels,
                                        // the same depth Serialize walks.
                                        __builder4.AddAttribute(79, "SortableItemTemplate", (RenderFragment<SortableItem>) ((item3) => (__builder5) => {
                                            __builder5.OpenElement(80, "div");
                                            __builder5.AddAttribute(81, "data-id", item3.Key);
                                            __builder5.OpenComponent<MudPaper>(82);
                                            __builder5.AddComponentParameter(83, "Square", RuntimeHelpers.TypeCheck<bool>(true));
                                            __builder5.AddComponentParameter(84, "Elevation", RuntimeHelpers.TypeCheck<int>(0));
                                            __builder5.AddComponentParameter(85, "Class", RuntimeHelpers.TypeCheck<string>("mt-1 py-1 outline-light"));
                                            __builder5.AddComponentParameter(86, "data-id", item3.Key);
                                            __builder5.AddAttribute(87, "ChildContent", (RenderFragment) ((__builder6) => {
                                                __builder6.OpenElement(88, "div");
                                                __builder6.AddAttribute(89, "class", "d-flex align-items-center ");
                                                __builder6.OpenElement(90, "div");
                                                __builder6.AddAttribute(91, "class", "has-cursor-grab");
                                                __builder6.OpenElement(92, "div");
                                                // The handle class again carries the parent's key,
                                                // here item2.Key, to match the Handle selector given
                                                // to the list that holds these rows.
                                                __builder6.AddAttribute(93, "class", $"drag-handle-{item2.Key} mr-2 d-flex align-items-center");
                                                __builder6.AddAttribute(94, "style", "padding-top:2px;");
                                                __builder6.OpenComponent<MudIcon>(95);
                                                __builder6.AddComponentParameter(96, "Icon", RuntimeHelpers.TypeCheck<string>(@"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M11 18c0 1.1-.9 2-2 2s-2-.9-2-2 .9-2 2-2 2 .9 2 2zm-2-8c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0-6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm6 4c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z""/>"));
                                                __builder6.CloseComponent();
                                                __builder6.CloseElement();
                                                __builder6.CloseElement();
                                                __builder6.AddMarkupContent(97, "\r\n                                                                    ");
                                                __builder6.OpenElement(98, "div");
                                                __builder6.AddAttribute(99, "class", "flex-grow-1");
                                                __builder6.OpenElement(100, "div");
                                                __builder6.AddAttribute(101, "class", "name-level3 is-question-" + item3.IsQuestion.ToString());
                                                __builder6.AddContent(102, item3.Name);
                                                __builder6.CloseElement();
                                                __builder6.CloseElement();
                                                __builder6.CloseElement();
                                            }));
                                            __builder5.CloseComponent();
                                            // Closes the row wrapper div opened for this
                                            // third-level item.
                                            __builder5.CloseElement();
                                        }));
                                        __builder4.CloseComponent();
                                        __builder4.CloseElement();
                                    }
                                }
                                // Closes the second-level row wrapper only after the optional
                                // child list, so that list sits inside the row's data-id div.
                                __builder4.CloseElement();
                            }));
                            __builder3.CloseComponent();
                            __builder3.CloseElement();
                        }
                    }
                }));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
    }

    [Parameter] public EventCallback<AddOrUpdateQuestionEventArgs> OnQuestionAdded { get; set; }
    [Parameter] public EventCallback<AddOrUpdateQuestionEventArgs> OnQuestionUpdated { get; set; }
    [Parameter] public EventCallback<AddOrUpdateQuestionEventArgs> OnQuestionCloned { get; set; }

    /// <summary>
    /// Turns the new on-screen order of a single list into SortOrder values. Position i in
    /// SortedItems becomes SortOrder i + 1. For example, reordering A, B, C to C, A, B sets C to 1,
    /// A to 2 and B to 3. Items not in args.SortedItems keep their old values.
    /// </summary>
    private void OnChildrenSortChanged(SortedEventArgs args) {
        for (var i = 0; i < args.SortedItems.Count; i++) {
            var item = args.SortedItems[i];
            // The search always starts at the root Items, because the handler does not know which
            // level sent the event. Every key in SortedItems has to be present somewhere in that
            // tree for the assignment to have a target.
            FindItem(item.Key.ToString(), this.Items).SortOrder = i + 1;
        }
    }

    /// <summary>
    /// Depth-first, pre-order search for the item whose key text equals id. A parent is checked
    /// before its children, and earlier siblings before later ones, so with duplicate keys the
    /// first one met in that order wins. Returns null when nothing matches or when items is null.
    /// </summary>
    private SortableItem? FindItem(string id, List<SortableItem> items) {
        if (items is null) {
            return null;
        }

        foreach (var item in items) {
            // The comparison ignores case, so an upper-case form of the key's text still matches
            // the key's own string.
            if (item.Key.ToString().Equals(id, StringComparison.OrdinalIgnoreCase)) {
                return item;
            }
            // A null Children list ends the recursion at once through the null check at the top.
            var found = FindItem(id, item.Children);
            if (found != null) {
                return found;
            }
        }

        return null;
    }

    /// <summary>
    /// Flattens the tree into keys in display order: each parent comes first, then its children,
    /// with every level sorted by SortOrder.
    /// </summary>
    public IList<Guid> Serialize() {
        var result = new List<Guid>();
        // OrderBy is a stable sort, so items with equal SortOrder stay in their list order. For
        // example, top level A (2) and B (1), where B has children X (2) and Y (1), gives B, Y, X,
        // A.
        foreach (var lvl1Item in Items.OrderBy(x => x.SortOrder)) {
            result.Add(lvl1Item.Key);
            if (lvl1Item.Children?.Any() == true) {
                // The null-forgiving operator is justified by the Any check on the line above.
                foreach (var lvl2Item in lvl1Item.Children!.OrderBy(x => x.SortOrder)) {
                    result.Add(lvl2Item.Key);
                    if (lvl2Item.Children?.Any() == true) {
                        // Third-level keys are added without looking at their Children. Anything
                        // deeper than three levels is left out of the result.
                        foreach (var lvl3Item in lvl2Item.Children!.OrderBy(x => x.SortOrder)) {
                            result.Add(lvl3Item.Key);
                        }
                    }
                }
            }
        }
        return result;
    }
}
