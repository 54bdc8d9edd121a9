/*
 * Renders a multi-select dropdown of roles and reports the chosen roles to the parent through
 * SelectedRolesChanged. Options come from Roles.ListForFiltering and display their Name through
 * GetModelName. A selection whose size equals the count of every Roles value is passed on as an
 * empty sequence, which callers can read as no role filter.
 */
using global::System;
using global::System.Threading.Tasks;
using Fluxor;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components
{

    /// <summary>
    /// Component to render a user role picker / filter.
    /// </summary>
    public class RolePicker : ComponentBase
    {
        /// <summary>
        /// Shown when nothing is selected; GetRolesMultiSelectText also returns it when every role
        /// is named.
        /// </summary>
        private string _placeholder = "SHOW ALL ROLES";

        [Inject]
        private TimeProvider TimeProvider { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private HttpClient HttpClient { get; set; }

        [Inject]
        private AuthenticationStateProvider AuthState { get; set; }

        /// <summary>
        /// Gets or sets the on change event handler.
        /// </summary>
        [Parameter]
        public EventCallback<IEnumerable<Roles>> SelectedRolesChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<Roles>>(0);
            builder.AddComponentParameter(1, "Label", "Filter By Role");
            builder.AddComponentParameter(2, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<Roles>>(this, SelectedRolesChangedInternal));
            builder.AddComponentParameter(3, "Class", "lorneren-select");
            // MultiSelection together with SelectAll gives a select-all option, and Clearable lets
            // the user empty the selection.
            builder.AddComponentParameter(4, "MultiSelection", true);
            builder.AddComponentParameter(5, "SelectAll", true);
            builder.AddComponentParameter(6, "Clearable", true);
            builder.AddComponentParameter(7, "Dense", true);
            builder.AddComponentParameter(8, "Margin", Margin.Dense);
            builder.AddComponentParameter(9, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(10, "Variant", Variant.Filled);
            builder.AddComponentParameter(11, "ToStringFunc", new Func<Roles, string>(GetModelName));
            builder.AddComponentParameter(12, "Placeholder", _placeholder);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(itemsBuilder =>
            {
                // Only roles from ListForFiltering are offered, in the order that method yields
                // them.
                foreach (var role in Roles.ListForFiltering())
                {
                    itemsBuilder.OpenComponent<MudSelectItem<Roles>>(14);
                    itemsBuilder.AddComponentParameter(15, "Value", role);
                    itemsBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private string GetRolesMultiSelectText(List<string> selectedRoleNames)
        {
            // Compares against SmartEnum's List, which holds every Roles value. Example: with 4
            // roles and all 4 names passed, the placeholder is returned; with 2 passed, the result
            // is "Admin, User".
            if (selectedRoleNames.Count == SmartEnum<Roles, int>.List.Count)
            {
                return _placeholder;
            }
            return string.Join(", ", selectedRoleNames);
        }

        private Task SelectedRolesChangedInternal(IEnumerable<Roles> selectedRoles)
        {
            // Example: if Roles holds 5 values and all 5 are selected, the callback gets an empty
            // sequence; with 3 selected it gets those 3 unchanged.
            var newSelectedRoles = selectedRoles.Count() == SmartEnum<Roles, int>.List.Count ? Enumerable.Empty<Roles>() : selectedRoles;
            return SelectedRolesChanged.InvokeAsync(newSelectedRoles);
        }

        private string GetModelName(Roles model)
        {
            // The Name supplies the display text for both the options and the selected-value text.
            return model.Name;
        }
    }
}
