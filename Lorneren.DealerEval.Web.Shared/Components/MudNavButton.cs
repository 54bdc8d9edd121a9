using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    /// <summary>
    /// A MudButton rendered as an anchor that adds an active CSS class while the current URI
    /// matches Href. It follows NavLink's rules: exact match, trailing-slash equivalence, and
    /// prefix match when Match is Prefix.
    /// </summary>
    public class MudNavButton : MudButton
    {
        private const string DefaultActiveClass = "mud-button-selected";

        private bool _isActive;
        private string? _hrefAbsolute;
        private string? _class;
        private string? _appliedClass;

        [Parameter]
        public string? ActiveClass { get; set; }

        [Parameter]
        public NavLinkMatch Match { get; set; }

        [Inject]
        NavigationManager NavigationManager { get; set; } = default!;

        protected override void OnInitialized()
        {
            Href = Href;
            HtmlTag = "a";
            // Unsubscribed in Dispose. Without that, NavigationManager would keep a reference to
            // this component and keep calling it after disposal.
            NavigationManager.LocationChanged += OnLocationChanged;
        }

        /// <summary>
        /// Runs on every parameter update. Class may still hold the string this component last
        /// wrote (the base class plus the active class). Comparing it with _appliedClass picks out
        /// a value set by the parent, so the active class is never appended twice.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Href is resolved against the base URI, so it is compared in the same absolute form
            // as NavigationManager.Uri and LocationChanged's Location.
            _hrefAbsolute = Href == null ? null : NavigationManager.ToAbsoluteUri(Href).AbsoluteUri;
            _isActive = ShouldMatch(NavigationManager.Uri);

            // Store the new class
            if (Class != _appliedClass) _class = Class;

            // Update CssClass with active class if necessary
            UpdateCssClass();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            NavigationManager.LocationChanged -= OnLocationChanged;
        }

        private void UpdateCssClass()
        {
            // Example: with _class "nav" and no ActiveClass, an active button gets "nav
            // mud-button-selected" and an inactive one gets "nav". The result is recorded so
            // OnParametersSet can recognise it later.
            Class = _appliedClass = _isActive ? CombineWithSpace(_class, ActiveClass ?? DefaultActiveClass) : _class;
        }

        private void OnLocationChanged(object? sender, LocationChangedEventArgs args)
        {
            var isActiveNow = ShouldMatch(args.Location);
            // Re-renders only when the active state flips, so navigating between two pages that
            // both miss does nothing.
            if (isActiveNow != _isActive)
            {
                _isActive = isActiveNow;
                UpdateCssClass();
                StateHasChanged();
            }
        }

        private bool ShouldMatch(string currentUriAbsolute)
        {
            // A button without Href is never active.
            if (_hrefAbsolute == null)
            {
                return false;
            }

            if (EqualsHrefExactlyOrIfTrailingSlashAdded(currentUriAbsolute))
            {
                return true;
            }

            if (Match == NavLinkMatch.Prefix
                && IsStrictlyPrefixWithSeparator(currentUriAbsolute, _hrefAbsolute))
            {
                return true;
            }

            return false;
        }

        private bool EqualsHrefExactlyOrIfTrailingSlashAdded(string currentUriAbsolute)
        {
            if (string.Equals(currentUriAbsolute, _hrefAbsolute, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (currentUriAbsolute.Length == _hrefAbsolute!.Length - 1)
            {
                // Special case: highlight links to http://host/path/ even if you're
                // at http://host/path (with no trailing slash)
                //
                // This is because the router accepts an absolute URI value of "same
                // as base URI but without trailing slash" as equivalent to "base URI",
                // which in turn is because it's common for servers to return the same page
                // for http://host/vdir as they do for host://host/vdir/ so it's friendly
                // to allow the "no trailing slash" version to be treated as equal, and
                // because if you add e.g. <base href="/vdir/">,
                // then it's important to have the link return true for "active" checks
                // even when you're at the generated <base> URI.

                if (_hrefAbsolute[_hrefAbsolute.Length - 1] == '/'
                    && _hrefAbsolute.StartsWith(currentUriAbsolute, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private string? CombineWithSpace(string? str1, string? str2)
        {
            // With no base class, only the active class is returned, which avoids a leading space.
            if (str1 == null) return str2;
            return str1 + " " + str2;
        }

        private static bool IsStrictlyPrefixWithSeparator(string value, string prefix)
        {
            var prefixLength = prefix.Length;
            // A value of equal or shorter length cannot be a strict prefix match. Equality is
            // handled by the exact check, and this guard also keeps value[prefixLength] in range.
            if (value.Length > prefixLength)
            {
                return value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                    && (
                        // Only match when there's a separator character either at the end of the
                        // prefix or right after it.
                        // Example: "/abc" is treated as a prefix of "/abc/def" but not "/abcdef"
                        // Example: "/abc/" is treated as a prefix of "/abc/def" but not "/abcdef"
                        prefixLength == 0
                        || !char.IsLetterOrDigit(prefix[prefixLength - 1])
                        || !char.IsLetterOrDigit(value[prefixLength]));
            }
            else
            {
                return false;
            }
        }
    }
}
