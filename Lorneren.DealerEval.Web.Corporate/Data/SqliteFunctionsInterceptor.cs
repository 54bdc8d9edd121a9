using System.Data.Common;
using System.Globalization;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace Lorneren.DealerEval.Web.Corporate.Data;

/// <summary>
/// Registers the SQL Server functions the model's defaults and the SQL file call (sysutcdatetime()) on each SQLite connection,
/// and makes instr (what EF's SQLite provider turns string.Contains into) ignore case, as SQL Server's default collation does.
/// </summary>
public class SqliteFunctionsInterceptor(TimeProvider timeProvider) : DbConnectionInterceptor
{
    public override void ConnectionOpened(DbConnection connection, ConnectionEndEventData eventData)
    {
        Register((SqliteConnection)connection);
    }

    public override Task ConnectionOpenedAsync(DbConnection connection, ConnectionEndEventData eventData, CancellationToken cancellationToken = default)
    {
        Register((SqliteConnection)connection);
        return Task.CompletedTask;
    }

    // Same text form as EF Core's SQLite provider writes DateTime values.
    private void Register(SqliteConnection connection)
    {
        connection.CreateFunction("sysutcdatetime",
            () => timeProvider.GetUtcNow().UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture),
            isDeterministic: false);
        connection.CreateFunction("instr",
            (string? text, string? part) => text is null || part is null ? (int?)null : text.IndexOf(part, StringComparison.OrdinalIgnoreCase) + 1,
            isDeterministic: true);
    }
}
