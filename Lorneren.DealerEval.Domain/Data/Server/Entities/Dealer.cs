/*
 * Dealer record with address, contact and photo fields and two separate district links.
 * SalesDistrictId and DbmDistrictId are distinct keys, and each one has its own District
 * navigation (SalesDistrict, DbmDistrict). District mirrors these through SalesDealers and
 * DbmDealers, so a dealer can sit in different districts for sales and for DBM.
 */
using System;
using System.Collections.Generic;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class Dealer
{
    public int DealerId { get; set; }

    public int SalesDistrictId { get; set; }

    public int DbmDistrictId { get; set; }

    public string? DealerNumber { get; set; }

    public string DealerName { get; set; } = null!;

    public int? Level { get; set; }

    public string Address { get; set; } = null!;

    public string City { get; set; } = null!;

    public string State { get; set; } = null!;

    public string PostalCode { get; set; } = null!;

    public string? Url { get; set; }

    /// <summary>
    /// The large photo is only a required URL.
    /// </summary>
    public string PhotoLargeUrl { get; set; } = null!;

    /// <summary>
    /// The small photo is kept inline: its content, content type, file name and size sit beside an
    /// optional URL, and all of these are nullable.
    /// </summary>
    public string? PhotoSmallContent { get; set; }

    public string? PhotoSmallContentType { get; set; }

    public string? PhotoSmallFileName { get; set; }

    public long? PhotoSmallSize { get; set; }

    public string? PhotoSmallUrl { get; set; }

    public string? PrincipalName { get; set; }

    public string? EmailAddress { get; set; }

    public string? PhoneNumber { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    public virtual District DbmDistrict { get; set; } = null!;

    /// <summary>
    /// Links to business units go through DealerBusinessUnit join rows, not a direct collection.
    /// </summary>
    public virtual ICollection<DealerBusinessUnit> DealerBusinessUnits { get; set; } = new HashSet<DealerBusinessUnit>();

    public virtual ICollection<Evaluation> Evaluations { get; set; } = new HashSet<Evaluation>();

    public virtual District SalesDistrict { get; set; } = null!;
}
