/*
 * Defines the CSV columns for evaluation rows written with CsvHelper; columns appear in the order
 * they are mapped, and each Convert call replaces the raw property value with display text.
 */
using CsvHelper.Configuration;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;

namespace Lorneren.DealerEval.Application.Features.Report.Models
{
    public class EvaluationViewModelCsvMap<T> : ClassMap<T> where T : EvaluationViewModel
    {
        public EvaluationViewModelCsvMap()
        {
            // The '/' in the format is replaced by the current culture's date separator.
            Map(x => x.CompletedDateUtc)
                .Convert(eval => eval.Value.CompletedDateUtc.ToString("MM/dd/yyyy"))
                .Name("Evaluation Date");
            Map(x => x.DealerName).Name("Dealer");
            Map(x => x.DsmName).Name("DSM");
            // Zone and district are joined with no separator, so zone "N" and district "04" give
            // "N04"; a null part adds nothing.
            Map(x => x.SalesDistrictName)
                .Convert(x => x.Value.SalesZoneName + x.Value.SalesDistrictName)
                .Name("DSM District");
            Map(x => x.DbmDistrictName)
                .Convert(x => x.Value.DbmZoneName + x.Value.DbmDistrictName)
                .Name("DBM District");
            // No Name is given, so the column header is the property name.
            Map(x => x.State);
            Map(x => x.QuestionnaireName).Name("Questionnaire");
            Map(x => x.EvaluationTypeId)
                .Convert(eval => EvaluationTypes.FromValue(eval.Value.EvaluationTypeId).Name)
                .Name("Evaluation Type");
            Map(x => x.EvaluationStatusId)
                .Convert(eval => eval.Value.StatusDisplayText)
                .Name("Evaluation Status");

        }
    }
}
