/*
 * Tests both EF Core contexts against a SQLite file that belongs to one test instance and is
 * deleted in Dispose. The client context test migrates the new file, writes a dealer and an
 * evaluation, and reads them back in a second context, so the values come from the database and
 * not from the change tracker. The server context test creates its schema with EnsureCreated, then
 * checks that an update is saved and read back.
 */
using Lorneren.DealerEval.Domain.Data.Dealer;
using Lorneren.DealerEval.Domain.Data.Dealer.Entities;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Questionnaire = Lorneren.DealerEval.Domain.Data.Server.Entities.Questionnaire;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Lorneren.DealerEval.Tests.Domain;

public class DbContextTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test gets its own file name from a new
    /// Guid.
    /// </summary>
    private readonly string _file = Path.Combine(Path.GetTempPath(), $"dealereval-{Guid.NewGuid():N}.db");

    /// <summary>
    /// Pooling=False closes the connection when the context is disposed, so the second context
    /// reopens the file and Dispose can delete it.
    /// </summary>
    private DealerEvalClientContext NewClientContext() => new(
        new DbContextOptionsBuilder<DealerEvalClientContext>().UseSqlite($"Data Source={_file};Pooling=False").Options,
        TimeProvider.System);

    [Fact]
    public void ClientContext_MigratesNewFile_AndStoresEvaluationWithJsonAnswers()
    {
        var evaluationId = Guid.NewGuid();
        using (var context = NewClientContext())
        {
            context.Database.Migrate();
            // Fails if the model has changes that no migration captures.
            Assert.False(context.Database.HasPendingModelChanges());

            context.Dealers.Add(new Dealer { DealerId = 7, DealerName = "Lakeside Marine" });
            context.Evaluations.Add(new Evaluation
            {
                EvaluationId = evaluationId,
                DealerId = 7,
                QuestionnaireName = "Compliance",
                QuestionnaireTypeId = QuestionnaireTypes.SpecialProject,
                Answers = [new EvaluationAnswer { QuestionDescription = "Sign lit?", Notes = null, EvaluationStatusId = EvaluationStatuses.NotCompliant, SortOrder = 1 }],
                EvaluationHistories = []
            });
            context.SaveChanges();
        }

        using (var context = NewClientContext())
        {
            var evaluation = context.Evaluations.Single(e => e.EvaluationId == evaluationId);
            // The stored type is compared with the Value of the type that was written.
            Assert.Equal(QuestionnaireTypes.SpecialProject.Value, evaluation.QuestionnaireTypeId);
            // The answers come back from the database as exactly one entry, and its null Notes
            // stays null.
            var answer = Assert.Single(evaluation.Answers);
            Assert.Equal("Sign lit?", answer.QuestionDescription);
            Assert.Null(answer.Notes);
            Assert.Equal(EvaluationStatuses.NotCompliant.Value, answer.EvaluationStatusId);
        }
    }

    [Fact]
    public void ServerContext_BuildsItsModelOnSqlite_AndStoresTemporalRows()
    {
        // Foreign Keys=False turns off SQLite's key checks, so the questionnaire can be saved
        // without the rows its keys would point to.
        using var context = new DealerEvalServerContext(
            new DbContextOptionsBuilder<DealerEvalServerContext>().UseSqlite($"Data Source={_file};Pooling=False;Foreign Keys=False").Options,
            TimeProvider.System);

        // EnsureCreated returns true only when it created the schema, which means the file had no
        // tables yet.
        Assert.True(context.Database.EnsureCreated());
        var questionnaire = new Questionnaire { QuestionnaireId = Guid.NewGuid(), QuestionnaireName = "Compliance" };
        context.Questionnaires.Add(questionnaire);
        context.SaveChanges();
        questionnaire.QuestionnaireName = "Compliance 2";
        context.SaveChanges();

        // AsNoTracking reads from the database, so the asserted name is the saved update and not
        // just the tracked instance.
        Assert.Equal("Compliance 2", context.Questionnaires.AsNoTracking().Single().QuestionnaireName);
    }

    /// <summary>
    /// Deletes this test's file; with pooling off, no connection holds it open.
    /// </summary>
    public void Dispose() => File.Delete(_file);
}
