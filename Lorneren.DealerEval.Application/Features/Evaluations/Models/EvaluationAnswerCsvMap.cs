/*
 * Maps answer view models to CSV columns titled Category, Group, Description, Notes and Status,
 * where the status column is built from the answer's numeric status id.
 */
using CsvHelper.Configuration;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationAnswerCsvMap : ClassMap<EvaluationAnswerViewModel>
{
    public EvaluationAnswerCsvMap()
    {
        Map(x => x.QuestionCategory, true).Name("Category");

        Map(x => x.QuestionGroup, true).Name("Group");

        Map(x => x.QuestionDescription, true).Name("Description");
            
        Map(x => x.Notes, true).Name("Notes");

        // The row's StatusId is looked up in EvaluationStatuses and its Name is written, so the
        // Status column shows a status name rather than the raw id.
        Map(x => x.StatusId, true).Name("Status").Convert(answer => EvaluationStatuses.FromValue(answer.Value.StatusId).Name);
    }
}
