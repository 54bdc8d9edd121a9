/*
 * Links one dealer to one business unit id, with a navigation back to the Dealer.
 */
namespace Lorneren.DealerEval.Domain.Data.Dealer.Entities;

public class DealerBusinessUnit
{
    public int DealerBusinessUnitId { get; set; }
    public int DealerId { get; set; }
    public int BusinessUnitId { get; set; }
    public Dealer Dealer { get; set; }
}
