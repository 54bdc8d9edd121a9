/*
 * Defines the MudBlazor themes for the client. The default theme uses the brand red and black, and
 * the second theme uses dark greys. Both themes share a single typography object that gives every
 * text style the same font stack.
 */
namespace Lorneren.DealerEval.Web.Corporate.Client.Configuration;

public static class Themes
{
    private const string LornerenRed = "#df1b21";
    private const string LornerenBlack = "#090101";

    /// <summary>
    /// Fonts are tried in order, ending with the generic sans-serif fallback.
    /// </summary>
    private static readonly string[] FontFamily = ["Roboto", "Helvetica", "Arial", "sans-serif"];

    /// <summary>
    /// Both themes hold this same instance, so a change here affects both.
    /// </summary>
    private static readonly global::MudBlazor.Typography DefaultTypography = new()
    {
        Default = new() { FontFamily = FontFamily },
        H1 = new() { FontFamily = FontFamily },
        H2 = new() { FontFamily = FontFamily },
        H3 = new() { FontFamily = FontFamily },
        H4 = new() { FontFamily = FontFamily },
        H5 = new() { FontFamily = FontFamily },
        H6 = new() { FontFamily = FontFamily },
        Button = new() { FontFamily = FontFamily },
        Body1 = new() { FontFamily = FontFamily },
        Body2 = new() { FontFamily = FontFamily },
        Caption = new() { FontFamily = FontFamily },
        Subtitle2 = new() { FontFamily = FontFamily },
        Overline = new() { FontFamily = FontFamily },
        Subtitle1 = new() { FontFamily = FontFamily }
    };

    public static readonly global::MudBlazor.MudTheme DefaultTheme = new()
    {
        PaletteLight = new global::MudBlazor.PaletteLight
        {
            // Error reuses the brand red.
            Primary = LornerenRed,
            Secondary = LornerenBlack,
            AppbarBackground = "#FFF",
            Background = "#ECECEC",
            DrawerBackground = "#FFF",
            DrawerText = "rgba(0,0,0, 0.7)",
            Error = LornerenRed,
            Success = "#00b74c"
        },
        Typography = DefaultTypography
    };

    /// <summary>
    /// Primary and Secondary keep MudBlazor's default values here. Of the brand colours, only Error
    /// and Success match the default theme.
    /// </summary>
    public static readonly global::MudBlazor.MudTheme DarkTheme = new()
    {
        PaletteLight = new global::MudBlazor.PaletteLight
        {
            // All colours in this theme are assigned through PaletteLight, and the text colours
            // are light, translucent whites.
            Black = "#27272f",
            Background = "#32333d",
            BackgroundGray = "#27272f",
            Surface = "#373740",
            DrawerBackground = "#2d2d38",
            DrawerText = "rgba(255,255,255, 0.50)",
            DrawerIcon = "rgba(255,255,255, 0.50)",
            AppbarBackground = "#27272f",
            AppbarText = "rgba(255,255,255, 0.70)",
            TextPrimary = "rgba(255,255,255, 0.70)",
            TextSecondary = "rgba(255,255,255, 0.50)",
            ActionDefault = "#adadb1",
            ActionDisabled = "rgba(255,255,255, 0.26)",
            ActionDisabledBackground = "rgba(255,255,255, 0.12)",
            Dark = "#c1c1c1",
            Error = LornerenRed,
            Success = "#00b74c"
        },
        Typography = DefaultTypography
    };
}
