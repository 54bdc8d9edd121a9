/*
 * Tells CsvHelper how to write each evaluation row: it sets the column headers and turns the
 * completion date, type id and status id into readable text. The State column keeps its property
 * name as the header.
 */
using CsvHelper.Configuration;

using Lorneren.DealerEval.Domain.Data.Server.Enums;

using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationViewModelCsvMap : ClassMap<EvaluationViewModel>
{
    public EvaluationViewModelCsvMap()
    {
        // The date is written as a two-digit month, a two-digit day and a four-digit year,
        // separated by slashes.
        Map(x => x.CompletedDateUtc)
            .Convert(eval =>
                eval.Value.CompletedDateUtc.ToString("MM/dd/yyyy"))
            .Name("Evaluation Date");

        Map(x => x.DealerName).Name("Dealer");
        Map(x => x.DsmName).Name("DSM");
        Map(x => x.SalesZoneName).Name("DSM Zone");
        Map(x => x.SalesDistrictName).Name("DSM District");
        Map(x => x.DbmZoneName).Name("DBM Zone");
        Map(x => x.DbmDistrictName).Name("DBM District");
        Map(x => x.State);

        // SmartEnum FromValue throws when the id matches no EvaluationTypes value, which would
        // stop the CSV write.
        Map(x => x.EvaluationTypeId)
            .Convert(eval =>
                SmartEnum<EvaluationTypes>.FromValue(eval.Value.EvaluationTypeId)!.Name)
            .Name("Evaluation Type");

        Map(x => x.EvaluationStatusId)
            .Convert(eval => eval.Value.StatusDisplayText)
            .Name("Evaluation Status");
    }
}
