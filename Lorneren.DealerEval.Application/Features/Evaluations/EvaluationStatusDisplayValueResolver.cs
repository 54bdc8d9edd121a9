/*
 * AutoMapper calls this resolver to build an evaluation view model's status display string, which
 * the injected formatter derives from status and date values.
 */
using AutoMapper;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Application.Features.Evaluations;

public class EvaluationStatusDisplayValueResolver(EvaluationStatusFormatter formatter) : IValueResolver<MostRecentStatusEvaluation, EvaluationViewModel, string>
{
    public string Resolve(MostRecentStatusEvaluation source, EvaluationViewModel destination, string destMember, ResolutionContext context)
    {
        // Status and completion date come from the destination, so those members must already be
        // mapped when this resolver runs.
        return formatter.GetEvaluationStatusDisplay(destination.EvaluationStatusId, destination.CompletedDateUtc, source.LastEvaluationStatusDateUtc);
    }
}
