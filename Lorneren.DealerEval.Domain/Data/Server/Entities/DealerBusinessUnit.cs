/*
 * Join row that links one dealer to one business unit by DealerId and BusinessUnitId, with its own
 * key DealerBusinessUnitId.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class DealerBusinessUnit
{
    public int DealerBusinessUnitId { get; set; }

    public int DealerId { get; set; }

    public int BusinessUnitId { get; set; }

    public virtual BusinessUnit BusinessUnit { get; set; } = null!;

    public virtual Dealer Dealer { get; set; } = null!;
}
