/*
 * Shapes one evaluation for a listing and declares the sort options over
 * MostRecentStatusEvaluation that such a listing can use. Each Sort pairs a lowercase key, such as
 * "dealer", with a key selector on the entity. Some selectors reach through the related dealer,
 * its districts and zones, or the creating user account.
 */
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationViewModel : ISortOn<MostRecentStatusEvaluation>
{
    public Guid Id { get; set; }
    public DateTime CompletedDateUtc { get; set; }
    public int DealerId { get; set; }
    public string DealerName { get; set; } = null!;
    public int DsmId { get; set; }
    public string DsmName { get; set; } = null!;
    public string SalesZoneName { get; set; } = null!;
    public string SalesDistrictName { get; set; } = null!;
    public string DbmZoneName { get; set; } = null!;
    public string DbmDistrictName { get; set; } = null!;
    public string State { get; set; } = null!;
    public string QuestionnaireName { get; set; } = null!;
    public int EvaluationTypeId { get; set; }
    public int EvaluationStatusId { get; set; }
    public string StatusDisplayText { get; set; } = null!;

    public static readonly Sort<MostRecentStatusEvaluation> EvalDateSort = new("evaldate", item => item.CompletedDateUtc);
    /// <summary>
    /// Orders by first name, a space, then last name, so the first name decides the order: "Ann
    /// Zell" comes before "Bob Adams".
    /// </summary>
    public static readonly Sort<MostRecentStatusEvaluation> DsmSort = new("dsm", item => item.CreatedByUserAccount.FirstName + " " + item.CreatedByUserAccount.LastName);
    public static readonly Sort<MostRecentStatusEvaluation> DealerSort = new("dealer", item => item.Dealer.DealerName);
    /// <summary>
    /// Joins the zone name and the district name with no separator; for example, zone "North" and
    /// district "12" sort as "North12". The DBM district sort below builds its key the same way.
    /// </summary>
    public static readonly Sort<MostRecentStatusEvaluation> SalesDistrictSort = new("salesdistrict", item => item.Dealer.SalesDistrict.Zone.ZoneName + item.Dealer.SalesDistrict.DistrictName);
    public static readonly Sort<MostRecentStatusEvaluation> DbmDistrictSort = new("dbmdistrict", item => item.Dealer.DbmDistrict.Zone.ZoneName + item.Dealer.DbmDistrict.DistrictName);
    public static readonly Sort<MostRecentStatusEvaluation> StateSort = new("state", item => item.Dealer.State);
    /// <summary>
    /// Evaluation type and evaluation status sort by their numeric ids, not by display text such as
    /// StatusDisplayText.
    /// </summary>
    public static readonly Sort<MostRecentStatusEvaluation> EvalTypeSort = new("evaltype", item => item.EvaluationTypeId);
    public static readonly Sort<MostRecentStatusEvaluation> EvalStatusSort = new("evalstatus", item => item.EvaluationStatusId);
}
