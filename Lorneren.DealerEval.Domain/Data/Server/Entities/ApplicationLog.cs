/*
 * Holds one stored log entry: the rendered message, its template, the level, the time, any
 * exception text and the properties, all kept as a single string.
 */
using System;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class ApplicationLog
{
    public int Id { get; set; }
    public string? Message { get; set; }
    public string? MessageTemplate { get; set; }
    public string? Level { get; set; }
    public DateTime TimeStamp { get; set; }
    public string? Exception { get; set; }
    public string? Properties { get; set; }
}
