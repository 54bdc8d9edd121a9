/*
 * Exercises the questionnaire validators directly and the clone command through MediatR on an
 * AppHarness. xUnit creates a new class instance per test, so each test gets its own in-memory
 * database and seeded rows never leak between tests; Dispose releases it. NewRequest builds a
 * request that passes validation, and each theory row changes one field so that at most one
 * property fails.
 */
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Commands;
using Lorneren.DealerEval.Application.Features.Questionnaires.Commands;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Lorneren.DealerEval.Tests.Application;

public class QuestionnaireTests : IDisposable
{
    private readonly AppHarness _app = new();

    /// <summary>
    /// The name is exactly 100 characters, the longest that passes since 101 fails, and level 5
    /// passes while 6 fails.
    /// </summary>
    private static AddQuestionnaireRequest NewRequest() => new()
    {
        QuestionnaireName = new string('Q', 100), QuestionnaireTypeId = QuestionnaireTypes.Compliance, Level = 5,
        BusinessUnitId = BusinessUnits.Marine, RoleId = Roles.DistrictDSM, QuestionnaireStatusId = QuestionnaireStatuses.Active
    };

    /// <summary>
    /// Seeds through the context directly, bypassing the handlers. The questions hang off the
    /// navigation collection, so SaveChanges inserts them together with the questionnaire.
    /// </summary>
    private Questionnaire Seed(QuestionnaireTypes type, params QuestionnaireQuestion[] questions)
    {
        var questionnaire = new Questionnaire
        {
            QuestionnaireId = Guid.NewGuid(), QuestionnaireName = "Existing", QuestionnaireTypeId = type, Level = 5,
            BusinessUnitId = BusinessUnits.Marine, RoleId = Roles.DistrictDSM, QuestionnaireStatusId = QuestionnaireStatuses.Active
        };
        foreach (var question in questions) questionnaire.QuestionnaireQuestions.Add(question);
        _app.Db.Add(questionnaire);
        _app.Db.SaveChanges();
        return questionnaire;
    }

    /// <summary>
    /// The empty change leaves the valid request as is and expects no errors.
    /// </summary>
    [Theory]
    [InlineData("", null)]
    [InlineData("blank name", "Request.QuestionnaireName")]
    [InlineData("long name", "Request.QuestionnaireName")]
    [InlineData("level 6", "Request.Level")]
    [InlineData("type 9", "Request.QuestionnaireTypeId")]
    [InlineData("role 9", "Request.RoleId")]
    [InlineData("unit 9", "Request.BusinessUnitId")]
    [InlineData("status 9", "Request.QuestionnaireStatusId")]
    public void AddQuestionnaireValidator_ChecksNameLevelAndEnumValues(string change, string? failingProperty)
    {
        var request = NewRequest();
        switch (change)
        {
            case "blank name": request.QuestionnaireName = ""; break;
            case "long name": request.QuestionnaireName = new string('Q', 101); break;
            case "level 6": request.Level = 6; break;
            case "type 9": request.QuestionnaireTypeId = 9; break;
            case "role 9": request.RoleId = 9; break;
            case "unit 9": request.BusinessUnitId = 9; break;
            case "status 9": request.QuestionnaireStatusId = 9; break;
        }

        var errors = new AddQuestionnaire.Validator().Validate(new AddQuestionnaire.Command(request, 1)).Errors;

        // The whole list of failing property names is compared, so an extra or duplicate error
        // also fails the row.
        Assert.Equal(failingProperty is null ? [] : [failingProperty], errors.Select(e => e.PropertyName));
    }

    [Theory]
    [InlineData(-1, null, "Effective Date must be today or later.")]
    [InlineData(2, 1, "End Date must be after Effective Date.")]
    [InlineData(0, 1, null)]
    public void AddQuestionValidator_ChecksTheDatesAgainstToday(int effectiveInDays, int? endInDays, string? error)
    {
        // Today is midnight UTC on 15 May while the clock reads 10:00 that day. The row with
        // offset 0 passes although its effective date is before the current time, so the check
        // works by day. Offset -1 (yesterday) fails, and an end one day before the effective date
        // fails.
        var today = new DateTime(2024, 5, 15, 0, 0, 0, DateTimeKind.Utc);
        var validator = new AddQuestion.Validator(new FixedClock(today.AddHours(10)));
        var question = new QuestionModel
        {
            CategoryName = "Exterior", QuestionDescription = "Is the sign lit?", FulfillmentTypeId = FulfillmentTypes.Annual,
            QuestionStatusId = QuestionStatuses.Active, EffectiveDate = today.AddDays(effectiveInDays), EndDate = today.AddDays(endInDays ?? 0)
        };
        // A null offset means no end date; the ?? 0 above only fills the initializer before
        // EndDate is cleared here.
        if (endInDays is null) question.EndDate = null;

        var errors = validator.Validate(new AddQuestion.Command(Guid.NewGuid(), question, 1)).Errors;

        Assert.Equal(error is null ? [] : [error], errors.Select(e => e.ErrorMessage));
    }

    [Fact]
    public async Task CloneQuestion_ReturnsTheCopyInTheNextSortSlot()
    {
        var source = new QuestionnaireQuestion
        {
            QuestionnaireQuestionId = Guid.NewGuid(), QuestionCategory = "Exterior", QuestionGroup = "Signage",
            QuestionDescription = "Is the sign lit?", SortOrder = 4, FulfillmentTypeId = FulfillmentTypes.Annual, QuestionStatusId = QuestionStatuses.Active
        };
        var questionnaire = Seed(QuestionnaireTypes.Compliance, source);

        // Send returns the id of the new question.
        var id = await _app.Mediator.Send(new CloneQuestion.Command(questionnaire.QuestionnaireId, source.QuestionnaireQuestionId, 1));

        Assert.NotEqual(source.QuestionnaireQuestionId, id);
        // AsNoTracking makes EF read the row's stored values rather than hand back the tracked
        // instance from the shared context.
        var copy = await _app.Db.QuestionnaireQuestions.AsNoTracking().SingleAsync(q => q.QuestionnaireQuestionId == id);
        // The copy gets " (COPY)" appended and SortOrder 5, one past the source's 4, the only
        // question seeded.
        Assert.Equal(("Is the sign lit? (COPY)", 5), (copy.QuestionDescription, copy.SortOrder));
    }

    public void Dispose() => _app.Dispose();
}
