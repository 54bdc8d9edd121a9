/*
 * Builds a service provider in which MediatR handlers, validators and AutoMapper profiles run
 * against the real EF Core model. The model is stored in SQLite held in one open in-memory
 * connection, which must stay open for the harness's lifetime because such a database exists only
 * while a connection to it is open. EnsureCreated builds the schema after the provider is built.
 * FixedClock pins the time seen by code that takes a TimeProvider.
 */
using System.Reflection;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Lorneren.DealerEval.Tests.Application;

// The Application layer registered as a host does it (AddApplicationLayer + the generated registrations),
// over a DealerEvalServerContext on in-memory SQLite; each repository is a thin proxy over the context's set.
public sealed class AppHarness : IDisposable
{
    /// <summary>
    /// With foreign keys off, SQLite accepts rows whose referenced parent rows were never seeded.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:;Foreign Keys=False");

    public AppHarness(TimeProvider? clock = null)
    {
        _connection.Open();
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddApplicationLayer(new ConfigurationBuilder().Build());
        services.AddLornerenDealerEvalApplication();
        // Added after the application layer, so when one TimeProvider is resolved, this
        // registration wins over any earlier one.
        if (clock is not null) services.AddSingleton(clock);
        // The context always gets TimeProvider.System, so only services that resolve TimeProvider
        // see the fixed clock.
        services.AddSingleton(sp => new DealerEvalServerContext(
            new DbContextOptionsBuilder<DealerEvalServerContext>().UseSqlite(_connection).Options, TimeProvider.System));
        services.AddSingleton(sp => RepoProxy.Over<IRepository<Questionnaire>, Questionnaire>(sp));
        services.AddSingleton(sp => RepoProxy.Over<IQuestionnaireRepository, Questionnaire>(sp));
        services.AddSingleton(sp => RepoProxy.Over<IRepository<QuestionnaireQuestion>, QuestionnaireQuestion>(sp));
        Services = services.BuildServiceProvider();
        Db.Database.EnsureCreated();
    }

    public ServiceProvider Services { get; }
    public DealerEvalServerContext Db => Services.GetRequiredService<DealerEvalServerContext>();
    public IMediator Mediator => Services.GetRequiredService<IMediator>();

    public void Dispose()
    {
        // The provider is disposed first, which disposes the singleton context before the
        // connection it uses is closed.
        Services.Dispose();
        _connection.Dispose();
    }
}

public class RepoProxy : DispatchProxy
{
    private DbContext _db = null!;
    private object _items = null!;

    public static TRepo Over<TRepo, TEntity>(IServiceProvider services) where TEntity : class
    {
        var repo = Create<TRepo, RepoProxy>();
        var proxy = (RepoProxy)(object)repo!;
        proxy._db = services.GetRequiredService<DealerEvalServerContext>();
        // Kept as object because one proxy class serves every entity type; the Items getter
        // returns this DbSet as is.
        proxy._items = proxy._db.Set<TEntity>();
        return repo;
    }

    /// <summary>
    /// Only these three members are forwarded. Any other repository call throws
    /// NotSupportedException with the member's name, so a handler needing more of the repository
    /// fails in the test.
    /// </summary>
    protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
    {
        "get_Items" => _items,
        "Add" => _db.Add(args![0]!).Entity,
        "SaveChangesAsync" => _db.SaveChangesAsync(),
        _ => throw new NotSupportedException(method.Name)
    };
}

public class FixedClock(DateTimeOffset now) : TimeProvider
{
    public override DateTimeOffset GetUtcNow() => now;
}
