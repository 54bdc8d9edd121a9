using CsvHelper.Configuration;

namespace Lorneren.DealerEval.Application.Features.UserAccounts.Models;

internal class UserAccountUploadMap : ClassMap<UserAccountUploadModel>
{
    public UserAccountUploadMap()
    {
        Map(x => x.FirstName, true).Name("First Name");
        Map(x => x.LastName, true).Name("Last Name");
        Map(x => x.EmailAddress, true).Name("Email");
        Map(x => x.ZoneDistrict, true).Name("Zone/District");
        Map(x => x.Zone, true);
        Map(x => x.Type, true);
        Map(x => x.BusinessUnits, true).Name("Business Unit");

    }
}
