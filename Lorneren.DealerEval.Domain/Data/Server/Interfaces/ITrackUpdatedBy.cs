/*
 * Requires an update time and updater account id, both nullable, unlike creation tracking.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Interfaces;

public interface ITrackUpdatedBy
{
    DateTime? UpdatedDateUtc { get; set; }
    int? UpdatedByUserAccountId { get; set; }
}
