/*
 * Shared shape for notification commands: message, UTC window, severity and targeting id lists.
 */
namespace Lorneren.DealerEval.Application.Features.Notifications.Commands;

public interface INotificationCommand
{
    int BusinessUnitId { get; set; }
    string Message { get; set; }
    DateTime StartDateUtc { get; set; }
    DateTime EndDateUtc { get; set; }
    int NotificationSeverityId { get; set; }
    List<int> ZoneIds { get; set; }
    List<int> RoleIds { get; set; }
    List<int> DistrictIds { get; set; }

}
