/*
 * Records one evaluation of a dealer against a questionnaire. The questionnaire's name, level,
 * business unit, role and type ids are copied onto the row beside the QuestionnaireId link. Pairs
 * of date and user account id cover creation, completion, deletion and upload, and the evaluation
 * owns its answers and status history entries.
 */
using System;
using System.Collections.Generic;
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class Evaluation : IEvaluation, ISoftDeletable
{
    public Guid EvaluationId { get; set; }

    public int EvaluationTypeId { get; set; }

    public int DealerId { get; set; }

    public Guid QuestionnaireId { get; set; }

    public string QuestionnaireName { get; set; } = null!;

    public int QuestionnaireLevel { get; set; }

    public int QuestionnaireBusinessUnitId { get; set; }

    public int QuestionnaireRoleId { get; set; }

    public int QuestionnaireTypeId { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public int CreatedByUserAccountId { get; set; }

    /// <summary>
    /// Completion date and user are non-nullable, unlike the deleted and uploaded pairs, so every
    /// row carries completion values even when those other pairs are null.
    /// </summary>
    public DateTime CompletedDateUtc { get; set; }

    public int CompletedByUserAccountId { get; set; }

    public DateTime? DeletedDateUtc { get; set; }

    public int? DeletedByUserAccountId { get; set; }

    public DateTime? UploadedDateUtc { get; set; }

    public int? UploadedByUserAccountId { get; set; }

    /// <summary>
    /// There are four separate UserAccount navigations, one for each audit role. The deleted and
    /// uploaded ones are nullable to match their optional ids.
    /// </summary>
    public virtual UserAccount CompletedByUserAccount { get; set; } = null!;

    public virtual UserAccount CreatedByUserAccount { get; set; } = null!;

    public virtual Dealer Dealer { get; set; } = null!;

    public virtual UserAccount? DeletedByUserAccount { get; set; }

    public virtual ICollection<EvaluationAnswer> EvaluationAnswers { get; set; } = new HashSet<EvaluationAnswer>();

    public virtual ICollection<EvaluationStatusHistory> EvaluationStatusHistories { get; set; } = new HashSet<EvaluationStatusHistory>();

    public virtual EvaluationType EvaluationType { get; set; } = null!;

    /// <summary>
    /// These are the inverse sides of DealerDetail's LatestDbmEvaluation and LatestDsmEvaluation,
    /// so they list only the detail rows that name this evaluation as their latest.
    /// </summary>
    public virtual ICollection<DealerDetail> LatestDbmDealerDetails { get; set; } = new HashSet<DealerDetail>();

    public virtual ICollection<DealerDetail> LatestDsmDealerDetails { get; set; } = new HashSet<DealerDetail>();

    public virtual Questionnaire Questionnaire { get; set; } = null!;

    public virtual BusinessUnit QuestionnaireBusinessUnit { get; set; } = null!;

    public virtual Role QuestionnaireRole { get; set; } = null!;

    public virtual QuestionnaireType QuestionnaireType { get; set; } = null!;

    public virtual UserAccount? UploadedByUserAccount { get; set; }
}
