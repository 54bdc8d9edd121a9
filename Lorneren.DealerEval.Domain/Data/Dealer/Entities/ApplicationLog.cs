/*
 * Holds one stored log entry: an integer key marked with [Key], a timestamp with offset, and
 * nullable text for level, exception, message and properties.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorneren.DealerEval.Domain.Data.Dealer.Entities;

public class ApplicationLog
{
    [Key]
    public int ApplicationLogId { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public string? Level { get; set; }
    public string? Exception { get; set; }
    public string? RenderedMessage { get; set; }
    public string? Properties { get; set; }
}
