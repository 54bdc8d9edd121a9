/*
 * Lists the file extensions and MIME types accepted for evaluation images, plus the extensions
 * joined for display.
 */
namespace Lorneren.DealerEval.Application.Common.Utilities;

public static class ImageUtilities
{
    public static IList<string> AllowedEvaluationImageExtensions = new List<string>
    {
        ".png",
        ".jpg",
        ".webp",
        ".bmp"
    };
        
    public static IList<string> AllowedEvaluationImageContentTypes = new List<string>
    {
        "image/jpeg",
        "image/jpg",
        "image/png",
        "image/bmp",
        "image/webp",
    };

    /// <summary>
    /// Static initializers run in textual order, so the list is set before this join. The string is
    /// built once, so later edits to the list do not show up here.
    /// </summary>
    public static string AllowedEvaluationImageExtensionsString 
        = string.Join(", ", AllowedEvaluationImageExtensions);
}
