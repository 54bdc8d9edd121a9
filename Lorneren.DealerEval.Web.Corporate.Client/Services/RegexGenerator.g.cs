namespace System.Text.RegularExpressions.Generated
{
    [global::System.CodeDom.Compiler.GeneratedCode("System.Text.RegularExpressions.Generator", "8.0.10.11423")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1707:Identifiers should not contain underscores")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "CA1812:Avoid uninstantiated internal classes")]
    internal sealed class InvalidFileNameCharsRegex : global::System.Text.RegularExpressions.Regex
    {
        /// <summary>Cached, thread-safe singleton instance.</summary>
        internal static readonly InvalidFileNameCharsRegex Instance = new();

        /// <summary>Initializes the instance.</summary>
        private InvalidFileNameCharsRegex()
        {
            pattern = @"[\\/:*?""<>|]";
            roptions = global::System.Text.RegularExpressions.RegexOptions.None;
            global::System.Text.RegularExpressions.Regex.ValidateMatchTimeout(global::System.Text.RegularExpressions.Generated.Utilities.s_defaultTimeout);
            internalMatchTimeout = global::System.Text.RegularExpressions.Generated.Utilities.s_defaultTimeout;
            factory = new RunnerFactory();
            capsize = 1;
        }

        /// <summary>Provides a factory for creating <see cref="global::System.Text.RegularExpressions.RegexRunner"/> instances to be used by methods on <see cref="global::System.Text.RegularExpressions.Regex"/>.</summary>
        [global::System.CodeDom.Compiler.GeneratedCode("System.Text.RegularExpressions.Generator", "8.0.10.11423")]
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1707:Identifiers should not contain underscores")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "CA1812:Avoid uninstantiated internal classes")]
        private sealed class RunnerFactory : global::System.Text.RegularExpressions.RegexRunnerFactory
        {
            protected override global::System.Text.RegularExpressions.RegexRunner CreateInstance() => new Runner();

            /// <summary>Provides the runner that contains the custom logic implementing the specified regular expression.</summary>
            [global::System.CodeDom.Compiler.GeneratedCode("System.Text.RegularExpressions.Generator", "8.0.10.11423")]
            [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1707:Identifiers should not contain underscores")]
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles")]
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "CA1812:Avoid uninstantiated internal classes")]
            private sealed class Runner : global::System.Text.RegularExpressions.RegexRunner
            {
                protected override void Scan(global::System.ReadOnlySpan<char> inputSpan)
                {
                    if (TryFindNextPossibleStartingPosition(inputSpan))
                    {
                        int start = runtextpos;
                        int end = (runtextpos = start + 1);
                        Capture(0, start, end);
                    }
                }

                [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1308:Normalize strings to uppercase", Justification = "Required for case-insensitive comparison of runes")]
                private bool TryFindNextPossibleStartingPosition(global::System.ReadOnlySpan<char> inputSpan)
                {
                    int pos = runtextpos;

                    // If we're already at the end of the input, no possible match.
                    if ((uint)pos < (uint)inputSpan.Length)
                    {
                        // Find the next occurrence of any of the characters not allowed in file names.
                        int i = global::System.MemoryExtensions.IndexOfAny(inputSpan.Slice(pos), Utilities.s_ascii_48400D40000001000000010);
                        if (i >= 0)
                        {
                            runtextpos = pos + i;
                            return true;
                        }
                    }

                    // Couldn't find a match.
                    runtextpos = inputSpan.Length;
                    return false;
                }
            }
        }
    }

}

namespace System.Text.RegularExpressions.Generated
{
    /// <summary>Helper methods used by generated <see cref="global::System.Text.RegularExpressions.Regex"/>-derived implementations.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("System.Text.RegularExpressions.Generator", "8.0.10.11423")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1707:Identifiers should not contain underscores")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "CA1810:Initialize reference type static fields inline")]
    internal static class Utilities
    {
        /// <summary>Default timeout value set in <see cref="global::System.Text.RegularExpressions.Regex.InternalMatchTimeoutMilliseconds"/>, or <see cref="global::System.Text.RegularExpressions.Regex.InfiniteMatchTimeout"/> if not explicitly set.</summary>
        internal static readonly global::System.TimeSpan s_defaultTimeout = global::System.AppContext.GetData("REGEX_DEFAULT_MATCH_TIMEOUT") is global::System.TimeSpan timeout ? timeout : global::System.Text.RegularExpressions.Regex.InfiniteMatchTimeout;

        /// <summary>Whether <see cref="s_defaultTimeout"/> is non-infinite.</summary>
        internal static readonly bool s_hasTimeout = s_defaultTimeout != global::System.Threading.Timeout.InfiniteTimeSpan;

        /// <summary>Cached <see cref="global::System.Buffers.SearchValues{T}"/> for certain character classes used in the implementation.</summary>
        internal static readonly global::System.Buffers.SearchValues<char> s_ascii_48400D40000001000000010 = global::System.Buffers.SearchValues.Create("\"*/:<>?\\|");
    }
}
