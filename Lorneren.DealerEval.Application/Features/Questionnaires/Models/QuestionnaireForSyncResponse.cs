/*
 * A flat snapshot of one questionnaire for syncing. It pairs the type, business unit and role ids
 * with their display names, and records who created and last updated it, with UTC timestamps.
 */
using System;
using System.Collections.Generic;

namespace Lorneren.DealerEval.Application.Features.Questionnaires.Models;

public class QuestionnaireForSyncResponse
{
    public Guid QuestionnaireId { get; set; }
    public int QuestionnaireTypeId { get; set; }
    public string QuestionnaireTypeName { get; set; }
    public string QuestionnaireName { get; set; }

    public int Level { get; set; }
    public int BusinessUnitId { get; set; }
    public string BusinessUnitName { get; set; }
    public string RoleName { get; set; }
    public int RoleId { get; set; }
    public DateTime CreatedDateUtc { get; set; }
    public DateTime UpdatedDateUtc { get; set; }
    public string CreatedByEmailAddress { get; set; }
    public string CreatedByName { get; set; }
    public string UpdatedByEmailAddress { get; set; }
    public string UpdatedByName { get; set; }
    /// <summary>
    /// Starts as an empty list, so a new instance has no questions rather than null unless a caller
    /// assigns null.
    /// </summary>
    public IList<QuestionnaireQuestionForSyncResponse> Questions { get; set; } = new List<QuestionnaireQuestionForSyncResponse>();
}
