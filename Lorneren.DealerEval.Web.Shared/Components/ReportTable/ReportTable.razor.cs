/*
 * Generic counterpart of the evaluations table: parameters and state for a paged MudTable whose
 * row type T is chosen by the caller, with header, row, empty, loading and pager content passed in
 * as fragments.
 */
using Lorneren.DealerEval.Web.Shared.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components.ReportTable
{
    public partial class ReportTable<T>
    {
        /// <summary>
        /// Reference to the MudTable that renders rows of T.
        /// </summary>
        private MudTable<T> _table;

        private int _totalItems;

        /// <summary>
        /// Name-column sort-by-length flag; without an initializer it starts false.
        /// </summary>
        private bool _sortNameByLength;

        [Parameter]
        public bool AllowUnsorted { get; set; } = true;

        [Parameter]
        public string SortLabel { get; set; } = "Sort";

        [Parameter]
        public bool Outlined { get; set; } = false;

        /// <summary>
        /// These defaults equal the Table* constants in Globals but are literals, so Globals edits
        /// do not reach them; unlike EvaluationsTable there is no HorizontalScrollbar parameter.
        /// </summary>
        [Parameter]
        public int Elevation { get; set; } = 0;

        [Parameter]
        public int RowsPerPage { get; set; } = 25;

        [Parameter]
        public bool Square { get; set; } = true;

        [Parameter]
        public bool Dense { get; set; } = true;

        [Parameter]
        public Color LoadingProgressColor { get; set; } = Color.Primary;

        [Parameter]
        public bool Striped { get; set; } = true;

        [Parameter]
        public bool Bordered { get; set; } = false;

        [Parameter]
        public bool Hover { get; set; } = true;

        [Parameter]
        public bool FixedFooter { get; set; } = true;

        [Parameter]
        public bool FixedHeader { get; set; } = true;

        [Parameter]
        public RenderFragment ColGroup { get; set; }

        [Parameter]
        public RenderFragment HeaderContent { get; set; }

        [Parameter]
        public RenderFragment<T> RowTemplate { get; set; }

        [Parameter]
        public RenderFragment NoRecordsContent { get; set; }

        [Parameter]
        public RenderFragment LoadingContent { get; set; }

        [Parameter]
        public RenderFragment PagerContent { get; set; }
    }
}
