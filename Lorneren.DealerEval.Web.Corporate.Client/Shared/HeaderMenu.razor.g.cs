#pragma warning disable 1591

namespace Lorneren.DMS.Dealer.Client.Shared
{
    public class HeaderMenu
    {
        private bool collapseNavMenu = false;

        private string? NavMenuCssClass => collapseNavMenu ? "collapse" : null;

        private void ToggleNavMenu()
        {
            collapseNavMenu = !collapseNavMenu;
        }
    }
}
#pragma warning restore 1591
