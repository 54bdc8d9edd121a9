/*
 * Staging row for one dealer from an upload session. DealerNumber is the only required text, and
 * every other field stays a raw, nullable string.
 */
using System;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class DealerUpload
{
    public int DealerUploadId { get; set; }

    public Guid SessionId { get; set; }

    public string DealerNumber { get; set; } = null!;

    public string? DealerName { get; set; }

    public int? Level { get; set; }

    /// <summary>
    /// Zone and district arrive as one combined string for each placement, unlike Dealer's numeric
    /// district ids, and business units arrive as one string.
    /// </summary>
    public string? SalesZoneDistrict { get; set; }

    public string? DbmZoneDistrict { get; set; }

    public string? BusinessUnits { get; set; }

    public string? Address { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? PostalCode { get; set; }

    public string? PrincipalName { get; set; }

    public string? EmailAddress { get; set; }

    public string? PhoneNumber { get; set; }

    public string? Url { get; set; }
}
