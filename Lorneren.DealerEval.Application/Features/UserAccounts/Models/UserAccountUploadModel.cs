/*
 * Defines the row shape for a CSV upload of user accounts, plus a CsvHelper class map that ties
 * each property to the header text of its column.
 */
using CsvHelper.Configuration;

namespace Lorneren.DealerEval.Application.Features.UserAccounts.Models;

public class UserAccountUploadModel
{
    /// <summary>
    /// Every property is a nullable string, so cell text is kept as written, with no type
    /// conversion.
    /// </summary>
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? EmailAddress { get; set; }
    public string? ZoneDistrict { get; set; }
    public string? Zone { get; set; }
    public string? Type { get; set; }
    public string? BusinessUnits { get; set; }
}

internal class UserAccountUploadMap : ClassMap<UserAccountUploadModel>
{
    public UserAccountUploadMap()
    {
        // Name sets the header text that must match the CSV column, so "First Name" in the file
        // fills FirstName.
        Map(x => x.FirstName, true).Name("First Name");
        Map(x => x.LastName, true).Name("Last Name");
        Map(x => x.EmailAddress, true).Name("Email");
        Map(x => x.ZoneDistrict, true).Name("Zone/District");
        // Zone and Type have no Name call, so their columns are matched by the property name
        // itself.
        Map(x => x.Zone, true);
        Map(x => x.Type, true);
        Map(x => x.BusinessUnits, true).Name("Business Unit");

    }
}
