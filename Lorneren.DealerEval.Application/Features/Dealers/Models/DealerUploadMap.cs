/*
 * Tells CsvHelper how to read a dealer upload row: each DealerUpload property is bound to the
 * header text of its CSV column.
 */
using CsvHelper.Configuration;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Application.Features.Dealers.Models;

internal class DealerUploadMap : ClassMap<DealerUpload>
{
    public DealerUploadMap()
    {
        Map(x => x.DealerNumber).Name("Dealer No");
        Map(x => x.DealerName).Name("DBA Name");
        Map(x => x.Level).Name("Dealer Level");
        Map(x => x.SalesZoneDistrict).Name("Sales Z/D");
        Map(x => x.DbmZoneDistrict).Name("DBM Z/D");
        Map(x => x.BusinessUnits).Name("Business Unit");
        // With no Name given, these three fields match the headers named after the properties
        // themselves: Address, City and State.
        Map(x => x.Address);
        Map(x => x.City);
        Map(x => x.State);
        Map(x => x.PostalCode).Name("Zip");
        Map(x => x.PhoneNumber).Name("Phone Number");
        Map(x => x.PrincipalName).Name("Principal Name");
        Map(x => x.EmailAddress).Name("Email Address");
        Map(x => x.Url).Name("URL");
    }
}
