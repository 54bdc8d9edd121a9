/*
 * Defines CsvHelper headers for QuestionnaireList exports: the name, the audit columns and three
 * question counts by kind, in the order the Map calls appear.
 */
using CsvHelper.Configuration;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Application.Features.Questionnaires.Models;

public class QuestionnaireListOutputRecordMap : ClassMap<QuestionnaireList>
{
	public QuestionnaireListOutputRecordMap()
	{
		Map(x => x.QuestionnaireName).Name("Name");
		Map(x => x.CreatedDateUtc).Name("Date Created");
		Map(x => x.CreatedByName).Name("Created By");
		Map(x => x.CreatedByEmailAddress).Name("Created By Email");
		Map(x => x.UpdatedDateUtc).Name("Date Updated");
		Map(x => x.UpdatedByName).Name("Updated By");
		Map(x => x.UpdatedByEmailAddress).Name("Updated By Email");
		// The three counts are separate columns and are not summed into a total.
		Map(x => x.ExteriorQuestionCount).Name("Exterior Questions");
		Map(x => x.InteriorQuestionCount).Name("Interior Questions");
		Map(x => x.SpecialProjectQuestionCount).Name("Special Project Questions");
	}
}
