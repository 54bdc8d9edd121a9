/*
 * Supplies a SQL Server options callback that turns on EF Core's retry of transient failures, with
 * 3 retries by default and each delay capped at 3 seconds.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Lorneren.DealerEval.Application.Common.Utilities;

public static class RetryPolicies
{
    private const int RetryCount = 3;

    public static Action<SqlServerDbContextOptionsBuilder> DefaultSqlServerPolicy(int retryCount = RetryCount)
    {
        return (sqlOptions) =>
        {
            sqlOptions.EnableRetryOnFailure(
                maxRetryCount: retryCount,
                maxRetryDelay: TimeSpan.FromSeconds(3),
                errorNumbersToAdd: null);
        };
    }
}
