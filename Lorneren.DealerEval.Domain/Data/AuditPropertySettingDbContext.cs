/*
 * Stamps audit fields on tracked entities before saving. New entities implementing ITrackCreatedBy
 * get the created fields, and modified entities implementing ITrackUpdatedBy get the updated
 * fields. Each gets the current UTC time from the injected TimeProvider and the given user id.
 * Deleted and unchanged entries are left as they are.
 */
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Domain.Data;

public class AuditPropertySettingDbContext(DbContextOptions options, TimeProvider timeProvider) : DbContext(options)
{
	private readonly TimeProvider _timeProvider = timeProvider;

	/// <summary>
	/// can only be used with CreatedByUserAccountId and UpdatedByUserAccountId
	/// </summary>
	public Task<int> SaveChangesAsync(int userId, CancellationToken cancellationToken = default)
	{
		var entries = ChangeTracker
			.Entries()
			.Where(entry => entry.State is EntityState.Added or EntityState.Modified);
		foreach (var entry in entries)
		{
			if (entry.State == EntityState.Added)
			{
				if (entry.Entity is ITrackCreatedBy trackCreatedBy)
				{
					trackCreatedBy.CreatedDateUtc = _timeProvider.GetUtcNow().DateTime;
					trackCreatedBy.CreatedByUserAccountId = userId;
				}
			}
			else if (entry.State == EntityState.Modified)
			{
				if (entry.Entity is ITrackUpdatedBy trackUpdatedBy)
				{
					trackUpdatedBy.UpdatedDateUtc = _timeProvider.GetUtcNow().DateTime;
					trackUpdatedBy.UpdatedByUserAccountId = userId;
				}
			}
		}

		// The stamping loop must run before this call so the stamped values are written in the
		// same save; this class does not override the other SaveChanges overloads, so they skip
		// stamping.
		return base.SaveChangesAsync(cancellationToken);
	}
}
