/*
 * Parameter surface of a single-select level picker: SelectedLevel and SelectedLevelChanged
 * support two-way binding, and GetLevels supplies the offered levels.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Lorneren.DealerEval.Enums;
using Lorneren.DealerEval.Web.Shared.Utilities;

namespace Lorneren.DealerEval.Web.Shared.Components.LevelPicker
{
    public partial class LevelPicker
    {
        /// <summary>
        /// Non-nullable, so an unset value is the enum value 0, not null.
        /// </summary>
        [Parameter]
        public Level SelectedLevel { get; set; }

        [Parameter]
        public EventCallback<Level> SelectedLevelChanged { get; set; }

        /// <summary>
        /// Its context is the list of offered levels rather than the selection.
        /// </summary>
        [Parameter]
        public RenderFragment<IEnumerable<Level>> ChildContent { get; set; }

        [Parameter]
        public Color? Color { get; set; }

        [Parameter]
        public bool FullWidth { get; set; }

        [Parameter]
        public bool Dense { get; set; }

        [Parameter]
        public int? Margin { get; set; }

        [Parameter]
        public int? Padding { get; set; }

        [Parameter]
        public bool Required { get; set; }

        [Parameter]
        public string RequiredError { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public string Label { get; set; }

        [Parameter]
        public string HelperText { get; set; }

        [Parameter]
        public IEnumerable<Level> Levels { get; set; }

        /// <summary>
        /// Returns Levels unchanged when it is non-null, even when empty; only null falls back to
        /// LevelUtil.Values.
        /// </summary>
        public IEnumerable<Level> GetLevels()
        {
            if (Levels is not null) return Levels;

            return LevelUtil.Values;
        }
    }
}
