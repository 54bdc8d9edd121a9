/*
 * Renders a MudBlazor table header cell with a sort label, where T is the table's item type passed
 * through to MudTableSortLabel. TextAlign sets the inline text-align style and NoWrap picks the
 * no-wrap class. SortLabel, InitialDirection and ChildContent go straight to the sort label.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;

public class SortableMudHeader<T> : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTh>(0);
        // The value is inserted as is, so "right" gives "text-align:right;".
        builder.AddComponentParameter(1, "Style", "text-align:" + TextAlign + ";");
        builder.AddComponentParameter(2, "Class", _class);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(headerBuilder =>
        {
            // Only the exact string "center" adds an icon before the label. The invisible class
            // hides that icon while it keeps its place in the layout. Any other alignment renders
            // the sort label alone.
            if (TextAlign == "center")
            {
                headerBuilder.OpenComponent<MudIcon>(4);
                headerBuilder.AddComponentParameter(5, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2z\"/>");
                headerBuilder.AddComponentParameter(6, "Class", "invisible");
                headerBuilder.CloseComponent();
            }

            headerBuilder.OpenComponent<MudTableSortLabel<T>>(7);
            headerBuilder.AddComponentParameter(8, "SortLabel", SortLabel);
            headerBuilder.AddComponentParameter(9, "InitialDirection", InitialDirection);
            headerBuilder.AddComponentParameter(10, "ChildContent", (RenderFragment)(labelBuilder =>
            {
                labelBuilder.AddContent(11, ChildContent);
            }));
            headerBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    [Parameter]
    public string SortLabel { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Returns an empty string rather than null when NoWrap is false, so the cell gets no extra
    /// class.
    /// </summary>
    private string _class
    {
        get { return NoWrap ? "no-wrap" : string.Empty; }
    }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter]
    public string TextAlign { get; set; } = "center";

    [Parameter]
    public SortDirection InitialDirection { get; set; } = SortDirection.Descending;

    [Parameter]
    public bool NoWrap { get; set; } = true;
}
