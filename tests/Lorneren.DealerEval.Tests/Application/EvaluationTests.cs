/*
 * Covers evaluation status text, the smart-enum parsing helpers, the AutoMapper overview
 * projection and the PDF export template. Status text is computed against a clock fixed at noon
 * UTC on 15 May 2024, so day counts do not change from run to run. The mapping test resolves
 * IMapper from an AppHarness so the registered profiles run. The PDF test swaps the converter for
 * one that returns the HTML bytes, so the filled template can be searched as text.
 */
using System.Text;
using AutoMapper;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Domain.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Lorneren.DealerEval.Tests.Application;

public class EvaluationTests
{
    /// <summary>
    /// Shared by the formatter theory and the mapping test, so both see the same "now".
    /// </summary>
    private static readonly FixedClock May15 = new(new DateTimeOffset(2024, 5, 15, 12, 0, 0, TimeSpan.Zero));

    /// <summary>
    /// Every row completes on 1 May 2024 except the Cured one (1 Dec 2023) and passes 10 May 2024
    /// as the third date. Status 5 shows 10 May rather than the completion date, and a missing
    /// status id gives "No Records" while an unknown id 99 gives "No Statuses".
    /// </summary>
    [Theory]
    [InlineData(null, "2024-05-01", "No Records")]
    [InlineData(99, "2024-05-01", "No Statuses")]
    [InlineData(1, "2024-05-01", "Compliant (5/1/24)")]
    [InlineData(5, "2024-05-01", "Compliant (5/10/24)")]
    [InlineData(3, "2024-05-01", "Not Compliant (138 Days)")]
    [InlineData(3, "2023-12-01", "Not Compliant (Cured)")]
    [InlineData(2, "2024-05-01", "In Process")]
    public void StatusFormatter_DescribesEachStatus(int? statusId, string completed, string expected)
    {
        var formatter = new EvaluationStatusFormatter(new DateUtilities(May15));

        Assert.Equal(expected, formatter.GetEvaluationStatusDisplay(statusId, DateTime.Parse(completed), new DateTime(2024, 5, 10)));
    }

    [Theory]
    [InlineData("3", "Not Compliant")]
    [InlineData("99", null)]
    [InlineData("Compliant", null)]
    [InlineData(null, null)]
    public void FromValueOrDefault_ParsesKnownValuesOnly(string? value, string? expected)
    {
        // Only the numeric string of a defined value maps, here "3" to Not Compliant. An undefined
        // number, a status name instead of a value, and null all give null.
        Assert.Equal(expected, SmartEnumExtensions.FromValueOrDefault<EvaluationStatuses>(value)?.Name);
    }

    [Fact]
    public void To_RejectsAnUnknownValue()
    {
        // Unlike FromValueOrDefault, To throws ArgumentException for an undefined value instead of
        // returning null.
        Assert.Equal(EvaluationStatuses.Override, 5.To<EvaluationStatuses>());
        Assert.Throws<ArgumentException>(() => 99.To<EvaluationStatuses>());
    }

    [Fact]
    public void Overview_MapsQuestionnaireUnitRoleStatusAndOrderedCategories()
    {
        using var app = new AppHarness(May15);
        static EvaluationAnswer Answer(string category, string group, int sort) => new()
        {
            QuestionCategory = category, QuestionGroup = group, QuestionDescription = $"{group} ok?", SortOrder = sort,
            EvaluationStatusId = EvaluationStatuses.Compliant
        };
        // The answers are given out of order. Exterior sorts first both by name and by lowest
        // SortOrder, so the test does not tell which of the two orders the categories. Inside
        // Exterior the groups must come out as Sign (1) then Lot (2), reversing the input order.
        var source = new MostRecentStatusEvaluation
        {
            EvaluationId = Guid.NewGuid(), EvaluationTypeId = EvaluationTypes.DSM, QuestionnaireName = "Compliance",
            QuestionnaireLevel = 3, QuestionnaireBusinessUnitId = BusinessUnits.Marine, QuestionnaireRoleId = Roles.DistrictDSM,
            CompletedDateUtc = new DateTime(2024, 5, 1), EvaluationStatusId = EvaluationStatuses.Compliant,
            Dealer = new Dealer { DealerName = "Lakeside Marine" },
            CreatedByUserAccount = new UserAccount { FirstName = "Ann", LastName = "Lee" },
            EvaluationAnswers = { Answer("Interior", "Lobby", 3), Answer("Exterior", "Sign", 1), Answer("Exterior", "Lot", 2) }
        };

        var view = app.Services.GetRequiredService<IMapper>().Map<EvaluationOverviewViewModel>(source);

        // The integer level 3 is expected as the string "3" on the view model.
        Assert.Equal((BusinessUnits.Marine, Roles.DistrictDSM, "3"), (view.QuestionnaireBusinessUnit, view.QuestionnaireRole, view.QuestionnaireLevel));
        // DsmName joins the creator's first and last names with a space, and the status text comes
        // from the formatter under the fixed 15 May clock.
        Assert.Equal(("Ann Lee", "Compliant (5/1/24)"), (view.DsmName, view.StatusDisplayText));
        Assert.Equal(["Exterior", "Interior"], view.QuestionCategories.Select(c => c.Name));
        Assert.Equal(["Sign", "Lot"], view.QuestionCategories[0].QuestionGroups.Select(g => g.Name));
    }

    [Fact]
    public async Task PdfExport_FillsEveryTemplatePlaceholder()
    {
        var overview = new EvaluationOverviewViewModel
        {
            QuestionnaireName = "Compliance", DealerName = "Lakeside <Marine>", CompletedDateUtc = new DateTime(2024, 5, 1),
            QuestionnaireBusinessUnit = BusinessUnits.Marine, QuestionnaireLevel = "3", DsmName = "Ann Lee", SalesDistrictName = "D1",
            StatusDisplayText = "Compliant (5/1/24)", EvaluationStatusId = EvaluationStatuses.Compliant,
            QuestionCategories =
            [
                new EvaluationOverviewCategoryViewModel
                {
                    Name = "Exterior",
                    QuestionGroups =
                    [
                        new EvaluationOverviewGroupViewModel
                        {
                            Name = "Sign",
                            EvaluationAnswers = [new EvaluationAnswerViewModel { QuestionDescription = "Lit?", Notes = "Yes", StatusId = EvaluationStatuses.Compliant, PhotoUrls = ["http://127.0.0.1/a.jpg"] }]
                        }
                    ]
                }
            ]
        };

        // The handler is built directly with the fake converter and no DI container, and runs with
        // the default cancellation token.
        var pdf = await new GetPdfFromEvaluationOverview.Handler(new HtmlAsPdf()).Handle(new GetPdfFromEvaluationOverview.Query(overview), default);

        var html = Encoding.UTF8.GetString(pdf);
        // Any brace-wrapped word still in the output would be a template placeholder the handler
        // left unfilled.
        Assert.DoesNotMatch(@"\{[A-Za-z]+\}", html);
        // The angle brackets in the dealer name must come out HTML-encoded, the date as
        // 05/01/2024, and the colour #08aa27 must appear for this overview whose only status is
        // Compliant.
        foreach (var text in new[] { "Lakeside &lt;Marine&gt;", "05/01/2024", "Marine", "Exterior", "Sign", "Lit?", "#08aa27", "http://127.0.0.1/a.jpg" })
            Assert.Contains(text, html);
    }

    private class HtmlAsPdf : IPdfProcessor
    {
        /// <summary>
        /// Returns the HTML as UTF-8 bytes, which the test decodes back to text.
        /// </summary>
        public byte[] ConvertHtmlToPdf(string html) => Encoding.UTF8.GetBytes(html);
    }
}
