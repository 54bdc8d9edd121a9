/*
 * Binds the Gembox section, which holds one required license key.
 */
using System.ComponentModel.DataAnnotations;

namespace Lorneren.DealerEval.Application.Configuration;

public class GemboxConfiguration
{
    public const string SectionName = "Gembox";
    
    [Required]
    public string LicenseKey { get; set; } = null!;
}
