/*
 * Turns an evaluation's status id and dates into a display string; the two record-based overloads
 * pull the same three fields and delegate to the core method. Days to cure come from
 * IDateUtilities, so the text depends on that clock.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Common.Utilities;

public class EvaluationStatusFormatter
{
    private readonly IDateUtilities _dateUtilities;
    
    public EvaluationStatusFormatter(IDateUtilities dateUtilities)
    {
        _dateUtilities = dateUtilities;
    }

    public string GetEvaluationStatusDisplay(
        int? evaluationStatusId, 
        DateTime? completedDate, 
        DateTime? latestEvaluationStatusDateUtc)
    {
        // A missing status id or completion date is reported as no records before the id is
        // checked.
        if (evaluationStatusId == null || completedDate == null)
        {
            return EvaluationStatuses.NoRecords.Name;
        }

        // Ids that are not defined statuses give a fixed text instead of throwing in FromValue
        // below.
        if (!EvaluationStatuses.TryFromValue(evaluationStatusId.Value, out var status))
        {
            return "No Statuses";
        }
        
        // Computed for every status, though only the NotCompliant branch reads it.
        int daysToCure = _dateUtilities.GetDaysToCure(completedDate.Value);
        
        if (evaluationStatusId == EvaluationStatuses.Compliant)
        {
            return $"Compliant ({completedDate:M/d/yy})";
        }
        
        if (evaluationStatusId == EvaluationStatuses.Override)
        {
            // Override shows as Compliant but is dated from the latest status change; a null date
            // interpolates as empty, giving "Compliant ()".
            return $"Compliant ({latestEvaluationStatusDateUtc:M/d/yy})";
        }
        
        if (evaluationStatusId == EvaluationStatuses.NotCompliant)
        {
            // GetDaysToCure never returns below 0, so 0 reads as cured, and 10 gives "Not
            // Compliant (10 Days)".
            return daysToCure <= 0 ? "Not Compliant (Cured)" : $"Not Compliant ({daysToCure} Days)";
        }
        
        // Every other defined status shows its plain name.
        return EvaluationStatuses.FromValue(evaluationStatusId.Value).Name;
    }
    
    public string GetEvaluationStatusDisplay(MostRecentStatusEvaluation evaluation)
    {
        return GetEvaluationStatusDisplay(evaluation.EvaluationStatusId, evaluation.CompletedDateUtc, evaluation.LastEvaluationStatusDateUtc);
    }

    public string GetEvaluationStatusDisplay(EvaluationListForSyncItem evaluation)
    {
        return GetEvaluationStatusDisplay(evaluation.EvaluationStatusId, evaluation.CompletedDateUtc, evaluation.LastEvaluationStatusDateUtc);
    }
}
