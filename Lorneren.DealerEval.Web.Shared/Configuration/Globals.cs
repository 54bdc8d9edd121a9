/*
 * Shared constants for the app title, default paper, button and table styling, the image upload
 * size limit, and default dialog options.
 */
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Configuration
{
    public static class Globals
    {
        public const string Title = "Lorneren Dealer Evaluation";

        public const int DefaultElevation = 0;

        public const bool PaperSquare = true;

        public const bool ButtonDisableElevation = true;

        public const int TableElevation = 0;

        public const bool TableDense = true;

        public const bool TableSquare = true;

        public const bool TableStriped = true;

        public const bool TableBordered = false;

        public const bool TableHover = true;

        public const bool TableFixedFooter = true;

        public const bool TableFixedHeader = true;

        public const int TableRowsPerPage = 25;

        /// <summary>
        /// 8 * 1024 * 1024 = 8,388,608 bytes, that is 8 MiB.
        /// </summary>
        public const int MaxImageUploadSize = 8 * 1024 * 1024;

        /// <summary>
        /// Expression-bodied, so each read builds a new DialogOptions, and a caller changing it
        /// does not affect other callers.
        /// </summary>
        public static DialogOptions DefaultDialogOptions => new()
        {
            CloseOnEscapeKey = true,

            FullWidth = false,

            CloseButton = true
        };
    }
}
