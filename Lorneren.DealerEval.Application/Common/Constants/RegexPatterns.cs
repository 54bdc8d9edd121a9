/*
 * Regex character class matching any single backslash, slash, colon, asterisk, question mark,
 * double quote, angle bracket or pipe.
 */
namespace Lorneren.DealerEval.Application.Common.Constants
{
    public static class RegexPatterns
    {
        public const string InvalidFileNameCharacters = "[\\\\/:*?\"<>|]";
    }
}
