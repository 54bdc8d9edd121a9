// Stand-in for GemBox (HTML to PDF behind IPdfProcessor), which can't be had here: it writes the HTML to a new temp
// folder and prints it to PDF with Debian's headless chromium (/usr/bin/chromium), then returns the PDF's bytes.
using System.Diagnostics;
using Lorneren.DealerEval.Application.Common.Utilities;

namespace Lorneren.DealerEval.Web.Corporate.Utilities;

public class PdfProcessor : IPdfProcessor
{
    /// <summary>
    /// Unlike GemBox, which converts HTML to PDF inside the .NET process, this stub needs a
    /// chromium executable at this fixed path, and Process.Start throws when it is absent.
    /// </summary>
    private const string ChromiumPath = "/usr/bin/chromium";

    public byte[] ConvertHtmlToPdf(string html)
    {
        var folder = Directory.CreateTempSubdirectory("dealereval-pdf-");
        try
        {
            var htmlPath = Path.Combine(folder.FullName, "document.html");
            var pdfPath = Path.Combine(folder.FullName, "document.pdf");
            File.WriteAllText(htmlPath, html);

            var startInfo = new ProcessStartInfo(ChromiumPath) { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var argument in new[]
                     {
                         "--headless", "--no-sandbox", "--disable-gpu", "--no-first-run", "--disable-background-networking",
                         "--disable-component-update", "--disable-sync", "--no-pdf-header-footer",
                         $"--user-data-dir={Path.Combine(folder.FullName, "profile")}", $"--print-to-pdf={pdfPath}",
                         new Uri(htmlPath).AbsoluteUri,
                     })
            {
                startInfo.ArgumentList.Add(argument);
            }

            using var process = Process.Start(startInfo)!;
            var output = process.StandardOutput.ReadToEndAsync();
            var errors = process.StandardError.ReadToEndAsync();
            if (!process.WaitForExit(TimeSpan.FromMinutes(2)))
            {
                process.Kill(entireProcessTree: true);
                throw new TimeoutException("chromium did not print the PDF in time.");
            }

            if (!File.Exists(pdfPath))
            {
                throw new InvalidOperationException($"chromium printed no PDF (exit code {process.ExitCode}): {errors.Result}{output.Result}");
            }

            return File.ReadAllBytes(pdfPath);
        }
        finally
        {
            folder.Delete(recursive: true);
        }
    }
}
