/*
 * Extends the evaluation row with one answered question, and maps it to CSV by reusing every base
 * column and appending the answer columns after them.
 */
using CsvHelper.Configuration;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;

namespace Lorneren.DealerEval.Application.Features.Report.Models
{
    public class EvaluationWithAnswerDto : EvaluationViewModel
    {
        public string? QuestionCategory { get; set; }
        public string? QuestionGroup { get; set; }
        public string? QuestionDescription { get; set; }
        public string? Notes { get; set; }
        public EvaluationStatuses StatusId { get; set; }

        public string? UpdatedReason { get; set; }

    }

    public class EvaluationWithAnswerCsvMap : EvaluationViewModelCsvMap<EvaluationWithAnswerDto>
    {
        /// <summary>
        /// The base constructor runs first, so Group through Updated Reason follow the base
        /// columns.
        /// </summary>
        public EvaluationWithAnswerCsvMap()
        {
            Map(x => x.QuestionGroup).Name("Group");
            Map(x => x.QuestionCategory).Name("Category");
            Map(x => x.QuestionDescription).Name("Question");
            // The answer is written as the status's Name rather than its numeric value.
            Map(x => x.StatusId)
                .Name("Answer")
                .Convert(x => x.Value.StatusId.Name);
            Map(x => x.Notes);
            Map(x => x.UpdatedReason).Name("Updated Reason");
        }
    }
}
