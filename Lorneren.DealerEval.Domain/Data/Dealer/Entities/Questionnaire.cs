/*
 * Describes a questionnaire keyed by a Guid: name, level, business unit and role as ids and names,
 * a type id, creation and update audit data, and its questions. Evaluation keeps its own copies of
 * the name, level, business unit, role and type ids.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;

namespace Lorneren.DealerEval.Domain.Data.Dealer.Entities;

public class Questionnaire
{
    /// <summary>
    /// No default is set, unlike Evaluation, so a new instance holds Guid.Empty until assigned.
    /// </summary>
    [Key]
    public Guid QuestionnaireId { get; set; }
    public string QuestionnaireName { get; set; }
    public string BusinessUnitName { get; set; }
    public string RoleName { get; set; }
    public int Level { get; set; }
    public int BusinessUnitId { get; set; }
    public int RoleId { get; set; }
    public int QuestionnaireTypeId { get; set; }
    public DateTime CreatedDateUtc { get; set; }
    public DateTime UpdatedDateUtc { get; set; }
    public string CreatedByEmailAddress { get; set; }
    public string CreatedByName { get; set; }
    public string UpdatedByEmailAddress { get; set; }
    public string UpdatedByName { get; set; }
    public IList<QuestionnaireQuestion> Questions { get; set; }
}
