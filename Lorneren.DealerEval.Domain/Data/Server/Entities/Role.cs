/*
 * Role lookup keyed by int, with sets of the user-role links, notification targets, questionnaires
 * and evaluations that refer to a role. The evaluations are held under QuestionnaireEvaluations.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class Role
{
    public int RoleId { get; set; }

    public string RoleName { get; set; } = null!;

    public virtual ICollection<NotificationRole> NotificationRoles { get; set; } = new HashSet<NotificationRole>();

    public virtual ICollection<Evaluation> QuestionnaireEvaluations { get; set; } = new HashSet<Evaluation>();

    public virtual ICollection<Questionnaire> Questionnaires { get; set; } = new HashSet<Questionnaire>();

    public virtual ICollection<UserAccountRole> UserAccountRoles { get; set; } = new HashSet<UserAccountRole>();
}
