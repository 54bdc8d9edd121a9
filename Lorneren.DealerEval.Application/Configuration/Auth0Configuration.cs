/*
 * Binds the "Auth0:ManagementApi" settings, where the colon marks a nested section, and marks all
 * six values as required. With data-annotation validation, a missing, empty or whitespace value
 * fails.
 */
using System.ComponentModel.DataAnnotations;

namespace Lorneren.DealerEval.Application.Configuration;

public class Auth0Configuration
{
    public const string SectionName = "Auth0:ManagementApi";

    [Required] 
    public string ClientId { get; set; } = null!;

    [Required]
    public string ClientSecret { get; set; } = null!;
    
    [Required]
    public string Authority { get; set; } = null!;

    [Required]
    public string Audience { get; set; } = null!;
    
    [Required]
    public string ApiIdentifier { get; set; } = null!;
    
    
    [Required]
    public string ApiUrl { get; set; } = null!;
}
