/*
 * Records one evaluation of a dealer against a questionnaire. It holds copies of the
 * questionnaire's name, level, business unit, role and type, and who created it and when. It also
 * has completion, upload and status dates, a new flag and a local-device flag. Answers and change
 * history are lists, and Dealer is a virtual navigation.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;

namespace Lorneren.DealerEval.Domain.Data.Dealer.Entities;

public class Evaluation
{
    /// <summary>
    /// A new instance gets a fresh random Guid unless one is assigned, so an object has its key
    /// before any save.
    /// </summary>
    [Key]
    public Guid EvaluationId { get; set; } = Guid.NewGuid();
    public int EvaluationTypeId { get; set; }
    public int DealerId { get; set; }
    public Guid QuestionnaireId { get; set; }
    public string QuestionnaireName { get; set; }
    public int QuestionnaireLevel { get; set; }
    public int QuestionnaireBusinessUnitId { get; set; }
    public int QuestionnaireRoleId { get; set; }
    public int QuestionnaireTypeId { get; set; }
    /// <summary>
    /// This is non-nullable and reads as DateTime.MinValue until set; the completed and uploaded
    /// dates stay null until recorded.
    /// </summary>
    public DateTime CreatedDateUtc { get; set; } 
    public string CreatedByAuth0Id { get; set; }
    public string CreatedByFirstName { get; set; }
    public string CreatedByLastName { get; set; }
    public string CreatedByEmailAddress { get; set; }
    public DateTime? CompletedDateUtc { get; set; }
    public DateTime? UploadedDateUtc { get; set; }
    public int EvaluationStatusId { get; set; }
    public DateTime LastEvaluationStatusDateUtc { get; set; }
    public bool IsNew { get; set; }
    public bool CreatedOnLocalDevice { get; set; }
    public IList<EvaluationAnswer> Answers { get; set; }
    public IList<EvaluationHistory> EvaluationHistories { get; set; }
    public virtual Dealer Dealer { get; set; }
}
