/*
 * Request and response bodies for renaming a questionnaire, updating its settings and summarising
 * it by name.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Application.Features.Questionnaires.Models;

public class RenameQuestionnaireRequest
{
	public string Name { get; set; }
}

public class UpdateQuestionnaireRequest
{
	public Guid QuestionnaireId { get; set; }
	public string QuestionnaireName { get; set; }
	public int QuestionnaireTypeId { get; set; }
	public int Level { get; set; }
	public int BusinessUnitId { get; set; }
	public int RoleId { get; set; }
	public int QuestionnaireStatusId { get; set; }
	/// <summary>
	/// Force is carried along with the update fields; these types do not read it.
	/// </summary>
	public bool Force { get; set; }
}

/// <summary>
/// The outcome is reported as two separate booleans instead of one status value.
/// </summary>
public class UpdateQuestionnaireResponse
{
	public bool IsUpdated { get; set; }
	public bool IsConflict { get; set; }
}

public class QuestionnaireSummaryResponse
{
	public string QuestionnaireName { get; set; }
}
