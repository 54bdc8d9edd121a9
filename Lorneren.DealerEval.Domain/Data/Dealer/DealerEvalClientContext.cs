/*
 * Defines the Entity Framework Core context for the client data store: seven entity sets and their
 * keys, with the TimeProvider handed to the base context. Dealers, evaluations, notifications,
 * questionnaires and user accounts keep keys that the caller supplies, while business units and
 * log entries get keys from the store on insert. Answers, evaluation histories and questions have
 * no tables of their own and are saved as JSON inside their parent row.
 */
using System.Text.Json;
using Lorneren.DealerEval.Domain.Data.Dealer.Entities;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Domain.Data.Dealer;

public class DealerEvalClientContext(DbContextOptions<DealerEvalClientContext> options, TimeProvider timeProvider)
    : AuditPropertySettingDbContext(options, timeProvider)
{
    public DbSet<ApplicationLog> ApplicationLogs { get; set; } = null!;

    public DbSet<DealerBusinessUnit> DealerBusinessUnits { get; set; } = null!;

    public DbSet<Entities.Dealer> Dealers { get; set; } = null!;

    public DbSet<Evaluation> Evaluations { get; set; } = null!;

    public DbSet<Notification> Notifications { get; set; } = null!;

    public DbSet<Questionnaire> Questionnaires { get; set; } = null!;

    public DbSet<UserAccount> UserAccounts { get; set; } = null!;

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Entities.Dealer>()
            .HasKey(x => x.DealerId);

        // The store never generates this key, so DealerId must be set before the dealer is added.
        // Two dealers left at the default 0 would collide on the key.
        modelBuilder.Entity<Entities.Dealer>()
            .Property(x => x.DealerId)
            .ValueGeneratedNever();

        modelBuilder.Entity<DealerBusinessUnit>()
            .HasKey(x => x.DealerBusinessUnitId);

        // This key is assigned by the store when the row is inserted. Callers leave it unset, and
        // EF reads the generated value back after saving.
        modelBuilder.Entity<DealerBusinessUnit>()
            .Property(x => x.DealerBusinessUnitId)
            .ValueGeneratedOnAdd();

        modelBuilder.Entity<Evaluation>()
            .HasKey(x => x.EvaluationId);

        modelBuilder.Entity<Evaluation>()
            .Property(x => x.EvaluationId)
            .ValueGeneratedNever();

        // Answers are saved as a JSON document in a column of the evaluation row. They load and
        // save only together with their evaluation and have no DbSet of their own.
        modelBuilder.Entity<Evaluation>().OwnsMany(
            evaluation => evaluation.Answers,
            answerBuilder => answerBuilder.ToJson());

        // Histories go into their own JSON column on the same row, separate from the answers.
        modelBuilder.Entity<Evaluation>().OwnsMany(
            evaluation => evaluation.EvaluationHistories,
            answerBuilder => answerBuilder.ToJson());

        modelBuilder.Entity<Notification>()
            .HasKey(x => x.NotificationId);

        modelBuilder.Entity<Notification>()
            .Property(x => x.NotificationId)
            .ValueGeneratedNever();

        modelBuilder.Entity<Questionnaire>()
            .HasKey(x => x.QuestionnaireId);

        modelBuilder.Entity<Questionnaire>()
            .Property(x => x.QuestionnaireId)
            .ValueGeneratedNever();

        // Questions are stored as JSON inside the questionnaire row, in the same way as evaluation
        // answers.
        modelBuilder.Entity<Questionnaire>().OwnsMany(
            questionnaire => questionnaire.Questions,
            questionBuilder => questionBuilder.ToJson());

        modelBuilder.Entity<UserAccount>()
            .HasKey(x => x.UserAccountId);

        modelBuilder.Entity<UserAccount>()
            .Property(x => x.UserAccountId)
            .ValueGeneratedNever();

        modelBuilder.Entity<ApplicationLog>()
            .HasKey(x => x.ApplicationLogId);

        modelBuilder.Entity<ApplicationLog>()
            .Property(x => x.ApplicationLogId)
            .ValueGeneratedOnAdd();

        // The base configuration runs after every entity mapping above.
        base.OnModelCreating(modelBuilder);
    }
}
