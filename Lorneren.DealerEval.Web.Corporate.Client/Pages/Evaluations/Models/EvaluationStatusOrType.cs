/*
 * Wraps either an evaluation status or an evaluation type as one item with an Id and a Name. This
 * lets both kinds sit in one list of IHasName items. IsStatus records which enumeration the Id and
 * Name came from.
 */
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Evaluations.Models;

public class EvaluationStatusOrType
    : IHasName
{
    #region Variables
    public int Id { get; set; }

    public string Name { get; set; }

    public bool IsStatus { get; set; }
    #endregion

    public EvaluationStatusOrType(EvaluationStatuses evaluationStatus)
    {
        Id = evaluationStatus.Value;
        Name = evaluationStatus.Name;
        IsStatus = true;
    }

    public EvaluationStatusOrType(EvaluationTypes evaluationType)
    {
        Id = evaluationType.Value;
        Name = evaluationType.Name;
        IsStatus = false;
    }
}
