using Lorneren.DealerEval.Domain.Data.Server;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Lorneren.DealerEval.Web.Corporate.Data;

public static class DatabaseInitializer
{
    /// <summary>
    /// Creates the database when it is missing: the tables from the model, then Data/DealerEval.sql
    /// (views, history tables and triggers, lookup rows, the first corporate account).
    /// </summary>
    public static void EnsureDealerEvalDatabase(this IServiceProvider services)
    {
        using var scope = services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<DealerEvalServerContext>();
        if (!context.Database.EnsureCreated())
        {
            return;
        }

        try
        {
            context.Database.OpenConnection();
            using var transaction = context.Database.BeginTransaction();
            using var command = context.Database.GetDbConnection().CreateCommand();
            command.Transaction = transaction.GetDbTransaction();
            command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "DealerEval.sql"));
            command.ExecuteNonQuery();
            transaction.Commit();
        }
        catch
        {
            context.Database.EnsureDeleted();
            throw;
        }
    }
}
