/*
 * District within one zone, linked to dealers twice. DbmDealers and SalesDealers are the inverse
 * sides of Dealer's DbmDistrict and SalesDistrict, so the two lists can differ.
 */
using System.Collections.Generic;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class District
{
    public int DistrictId { get; set; }

    public int ZoneId { get; set; }

    public string DistrictName { get; set; } = null!;

    public virtual ICollection<Dealer> DbmDealers { get; set; } = new HashSet<Dealer>();

    public virtual ICollection<NotificationDistrict> NotificationDistricts { get; set; } = new HashSet<NotificationDistrict>();

    public virtual ICollection<Dealer> SalesDealers { get; set; } = new HashSet<Dealer>();

    public virtual ICollection<UserAccount> UserAccounts { get; set; } = new HashSet<UserAccount>();

    public virtual Zone Zone { get; set; } = null!;
}
