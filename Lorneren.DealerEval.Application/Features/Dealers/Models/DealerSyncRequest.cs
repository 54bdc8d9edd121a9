/*
 * Carries sync inputs: an optional UTC last-sync time, dealer ids already held, and whether photos
 * are wanted.
 */
namespace Lorneren.DealerEval.Application.Features.Dealers.Models;

public class DealerSyncRequest
{
    public DateTime? LastSyncDateUtc { get; set; }
    public IList<int> ExistingDealerIds { get; set; } = new List<int>();
    public bool IncludePhotos { get; set; } = false;
}
