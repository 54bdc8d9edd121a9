/*
 * Holds one notification row from the sync result, with its message, time window in UTC, business
 * unit and severity id.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;

public class NotificationListForSyncItem
{
    public int NotificationId { get; set; }

    public string Message { get; set; } = null!;

    public DateTime StartDateUtc { get; set; }

    public DateTime EndDateUtc { get; set; }

    public int BusinessUnitId { get; set; }

    public int NotificationSeverityId { get; set; }
}
