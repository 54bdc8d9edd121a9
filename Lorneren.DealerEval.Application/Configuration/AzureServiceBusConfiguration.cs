/*
 * Binds the AzureServiceBus section, where both the connection string and the queue name are
 * required.
 */
using System.ComponentModel.DataAnnotations;

namespace Lorneren.DealerEval.Application.Configuration;

public class AzureServiceBusConfiguration
{
    public const string SectionName = "AzureServiceBus";
        
    [Required]
    public string ConnectionString { get; set; } = null!;
        
    [Required]
    public string QueueName { get; set; } = null!;
}
