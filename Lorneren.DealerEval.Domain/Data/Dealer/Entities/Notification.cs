/*
 * A notice with a message, severity id and business unit id, bounded by date-only start and end
 * values, plus an IsNew flag.
 */
#nullable disable
namespace Lorneren.DealerEval.Domain.Data.Dealer.Entities;

public class Notification
{
    public int NotificationId { get; set; }
    public string Message { get; set; }
    public DateOnly StartDateUtc { get; set; }
    public DateOnly EndDateUtc { get; set; }
    public int NotificationSeverityId { get; set; }
    public int BusinessUnitId { get; set; }
    public bool IsNew { get; set; }    
}
