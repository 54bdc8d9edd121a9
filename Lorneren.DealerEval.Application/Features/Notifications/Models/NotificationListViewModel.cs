/*
 * List row for a notification. RoleData, ZoneData and DistrictData each hold comma-separated
 * "id|name" entries, which the derived properties parse again on every access.
 */
namespace Lorneren.DealerEval.Application.Features.Notifications.Models
{
    public class NotificationListViewModel
    {
        public int Id { get; set; }
        public int BusinessUnitId { get; set; }
        public int NotificationSeverityId { get; set; }
        public DateTime? EndDateUtc { get; set; }
        public DateTime Date { get; set; }
        public string Author { get; set; }
        public string Message { get; set; }

        public string RoleData { get; set; }
        public string ZoneData { get; set; }
        public string DistrictData { get; set; }

        public string Zone => GetNamesCsvFromData(ZoneData);
        public string District => GetNamesCsvFromData(DistrictData);
        public string Role => GetNamesCsvFromData(RoleData);

        public List<int> RoleIds => GetIdsFromData(RoleData);
        public List<int> ZoneIds => GetIdsFromData(ZoneData);
        public List<int> DistrictIds => GetIdsFromData(DistrictData);

        private List<int> GetIdsFromData(string data)
        {
            if (data != null)
            {
                // Takes the text before the first '|' in each entry; "4|North,9|South" gives [4,
                // 9], and a non-numeric id makes int.Parse throw.
                var ids = data.Split(',').Select(entry => entry.Split('|').First()).Select(int.Parse).ToList();

                return ids;
            }

            return new List<int>();
        }

        private string GetNamesCsvFromData(string data)
        {
            if (data != null)
            {
                // Drops the leading id and rejoins the rest with '|', so a name that itself
                // contains '|' survives; "4|North,9|South" gives "North, South".
                var nameEntries = data.Split(',').Select(entry => string.Join('|', entry.Split('|').Skip(1)));
                var namesCsv = string.Join(", ", nameEntries);

                return namesCsv;
            }

            // Null data is shown as "All".
            return "All";
        }
    }
}
