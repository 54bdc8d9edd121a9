/*
 * Binds the AzureBlobStorage section: a connection string, the container names for each upload
 * kind and two template URLs. Every value is [Required], which by default also rejects empty or
 * whitespace strings during annotation validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Lorneren.DealerEval.Application.Configuration;

public class AzureBlobStorageConfiguration
{
    public const string SectionName = "AzureBlobStorage";
    
    [Required]
    public string ConnectionString { get; set; } = null!;
    
    [Required]
    public string EvaluationImageUploadContainer { get; set; } = null!;
    
    [Required]
    public string DealerUploadContainer { get; set; } = null!;
    
    [Required]
    public string DealerImageUploadContainer { get; set; } = null!;
    
    [Required]
    public string UserUploadContainer { get; set; } = null!;
    
    [Required]
    public string DealerUploadTemplateUrl { get; set; } = null!;
    
    [Required]
    public string UserUploadTemplateUrl { get; set; } = null!;
}
