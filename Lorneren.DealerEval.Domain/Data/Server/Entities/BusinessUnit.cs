/*
 * Business unit that dealers, notifications, evaluations, questionnaires and user accounts point
 * to. Each navigation collection starts as an empty HashSet, so code can add to it without first
 * checking for null.
 */
using System.Collections.Generic;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class BusinessUnit
{
    public int BusinessUnitId { get; set; }

    public string BusinessUnitName { get; set; } = null!;

    public bool IsEnabled { get; set; }

    public virtual ICollection<DealerBusinessUnit> DealerBusinessUnits { get; set; } = new HashSet<DealerBusinessUnit>();

    public virtual ICollection<Notification> Notifications { get; set; } = new HashSet<Notification>();

    /// <summary>
    /// Inverse side of Evaluation.QuestionnaireBusinessUnit, which is the only BusinessUnit
    /// navigation on Evaluation, hence the property name here.
    /// </summary>
    public virtual ICollection<Evaluation> QuestionnaireEvaluations { get; set; } = new HashSet<Evaluation>();

    public virtual ICollection<Questionnaire> Questionnaires { get; set; } = new HashSet<Questionnaire>();

    public virtual ICollection<UserAccountBusinessUnit> UserAccountBusinessUnits { get; set; } = new HashSet<UserAccountBusinessUnit>();
}
