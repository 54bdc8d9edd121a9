/*
 * Defines CsvHelper header names for QuestionnaireQuestionList rows when they are written to CSV.
 * The order of the Map calls sets the column order, and properties not mapped here are left out of
 * the file.
 */
using CsvHelper.Configuration;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;

public class QuestionnaireQuestionListOutputRecordMap : ClassMap<QuestionnaireQuestionList>
{
	public QuestionnaireQuestionListOutputRecordMap()
	{
		// Changing a Name string changes the header that readers of the exported file see, so
		// renaming one is a format change.
		Map(x => x.QuestionnaireName).Name("Questionnaire");
		Map(x => x.QuestionCategory).Name("Category");
		Map(x => x.QuestionGroup).Name("Group");
		Map(x => x.QuestionDescription).Name("Question Description");
		Map(x => x.EffectiveDate).Name("Effective Date");
		Map(x => x.EndDate).Name("End Date");
		Map(x => x.IsRequired).Name("Required");
		Map(x => x.IsPhotoRequired).Name("IsPhotoRequired");
		Map(x => x.NumberOfPhotos).Name("Number of Photos");
		Map(x => x.Photo1Instructions).Name("Photo 1 Instructions");
		Map(x => x.Photo2Instructions).Name("Photo 2 Instructions");
		Map(x => x.Photo3Instructions).Name("Photo 3 Instructions");
		Map(x => x.Photo4Instructions).Name("Photo 4 Instructions");
		Map(x => x.FulfillmentTypeName).Name("Fulfillment Type");
		Map(x => x.QuestionStatusName).Name("Question Status");
		Map(x => x.SortOrder).Name("Sort Order");
		Map(x => x.CreatedDateUtc).Name("Date Created");
		Map(x => x.CreatedByName).Name("Created By");
		Map(x => x.CreatedByEmailAddress).Name("Created By Email");
		Map(x => x.UpdatedDateUtc).Name("Date Updated");
		Map(x => x.UpdatedByName).Name("Updated By");
		Map(x => x.UpdatedByEmailAddress).Name("Updated By Email");
	}
}
