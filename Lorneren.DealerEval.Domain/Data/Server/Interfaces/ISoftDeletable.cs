/*
 * Records when and by which user account an entity was deleted, both nullable.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Interfaces;

public interface ISoftDeletable
{
    DateTime? DeletedDateUtc { get; set; }
    int? DeletedByUserAccountId { get; set; }
}
