/*
 * Notification details with start and end dates, severity, author account, business unit and the
 * zone, district and role ids it targets.
 */
namespace Lorneren.DealerEval.Application.Features.Notifications.Models
{
    public class NotificationViewModel
    {
        public int NotificationId { get; set; }
        public string Message { get; set; }
        public DateTime? StartDateUtc { get; set; }
        public DateTime? EndDateUtc { get; set; }
        public int NotificationSeverityId { get; set; }
        public int CreatedByUserAccountId { get; set; }
        public DateTime CreatedDateUtc { get; set; }
        public int BusinessUnitId { get; set; }

        /// <summary>
        /// The id lists start empty, so they are non-null unless assigned null.
        /// </summary>
        public IEnumerable<int> DistrictIds { get; set; } = new List<int>();
        public IEnumerable<int> RoleIds { get; set; } = new List<int>();
        public IEnumerable<int> ZoneIds { get; set; } = new List<int>();
    }
}
