/*
 * Requires a creation time and the creating user's account id, both non-nullable.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Interfaces;

public interface ITrackCreatedBy
{
    DateTime CreatedDateUtc { get; set; }
    int CreatedByUserAccountId { get; set; }
}
