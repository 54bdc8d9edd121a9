/*
 * Converts an HTML string into the bytes of a PDF document.
 */
namespace Lorneren.DealerEval.Application.Common.Utilities
{
    public interface IPdfProcessor
    {
        byte[] ConvertHtmlToPdf(string html);
    }
}
