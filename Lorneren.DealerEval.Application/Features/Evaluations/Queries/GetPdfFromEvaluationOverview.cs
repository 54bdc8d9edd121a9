/*
 * Renders an evaluation overview view model as a PDF. It fills HTML templates that are embedded in
 * the assembly, building from the inside out: photos go into answers, answers into groups, groups
 * into categories, and categories into the evaluation page. Each level's built HTML is put into
 * its parent template through one placeholder, such as {Photos}, {Questions}, {Groups} or
 * {Categories}. Text values are HTML-encoded before they replace their placeholders. The finished
 * HTML string is handed to IPdfProcessor for conversion, and the resulting bytes are returned.
 */
using System.Net;
using System.Reflection;
using System.Text;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Queries;

public static class GetPdfFromEvaluationOverview
{
    public record Query(EvaluationOverviewViewModel EvaluationOverview) : IRequest<byte[]>;

    public class Handler : IRequestHandler<Query, byte[]>
    {
        /// <summary>
        /// These are resource names relative to the assembly. ReadEmbeddedFileAsync puts the
        /// executing assembly's name and a dot in front of each one to form the full manifest
        /// resource name.
        /// </summary>
        private const string EvaluationTemplatePath = "Features.Evaluations.ExportTemplates.EvaluationExportTemplate.html";
        private const string CategoryTemplatePath = "Features.Evaluations.ExportTemplates.EvaluationCategoryExportTemplate.html";
        private const string GroupTemplatePath = "Features.Evaluations.ExportTemplates.EvaluationGroupExportTemplate.html";
        private const string QuestionTemplatePath = "Features.Evaluations.ExportTemplates.EvaluationQuestionExportTemplate.html";
        private const string PhotoUrlTemplatePath = "Features.Evaluations.ExportTemplates.EvaluationPhotoUrlExportTemplate.html";
        private const string PhotoContentTemplatePath = "Features.Evaluations.ExportTemplates.EvaluationPhotoContentExportTemplate.html";

        private readonly IPdfProcessor _pdfProcessor;

        public Handler(IPdfProcessor pdfProcessor)
        {
            _pdfProcessor = pdfProcessor;
        }

        /// <summary>
        /// Each fragment is built completely before its parent template is read. A parent can then
        /// take the child's final HTML in a single Replace call.
        /// </summary>
        public async Task<byte[]> Handle(Query request, CancellationToken cancellationToken)
        {
            var eval = request.EvaluationOverview;
            var categoriesBuilder = new StringBuilder();

            foreach (var category in eval.QuestionCategories)
            {
                var groupsBuilder = new StringBuilder();

                foreach (var group in category.QuestionGroups)
                {
                    var answersBuilder = new StringBuilder();
                    foreach (var answer in group.EvaluationAnswers)
                    {
                        var photosBuilder = new StringBuilder();
                        // Photo URLs take priority. Stored photo content is rendered only when
                        // PhotoUrls is null or empty, so an answer that has both shows only its
                        // URLs.
                        if (answer.PhotoUrls?.Any() == true)
                        {
                            foreach (var photoUrl in answer.PhotoUrls)
                            {
                                // The template is read again from the resource stream for every
                                // photo, so each iteration starts from an unfilled copy.
                                var photoUrlTemplate = (await ReadEmbeddedFileAsync(PhotoUrlTemplatePath, cancellationToken))
                                    .Replace("{PhotoUrl}", WebUtility.HtmlEncode(photoUrl));
                                photosBuilder.AppendLine(photoUrlTemplate);
                            }
                        }
                        else
                        {
                            foreach (var photo in answer.Photos)
                            {
                                var photoContentTemplate = (await ReadEmbeddedFileAsync(PhotoContentTemplatePath, cancellationToken))
                                    .Replace("{PhotoContent}", WebUtility.HtmlEncode(photo.Content));
                                photosBuilder.AppendLine(photoContentTemplate);
                            }
                        }

                        // Looks up the status object from the numeric StatusId, then uses its Name
                        // as the label and its hex code as the color.
                        var status = EvaluationStatuses.FromValue(answer.StatusId);
                        var answerTemplate = (await ReadEmbeddedFileAsync(QuestionTemplatePath, cancellationToken))
                            .Replace("{Description}", WebUtility.HtmlEncode(answer.QuestionDescription))
                            .Replace("{Notes}", WebUtility.HtmlEncode(answer.Notes))
                            .Replace("{Status}", status.Name)
                            .Replace("{StatusColor}", status.GetStatusColorHexCode())
                            .Replace("{Photos}", photosBuilder.ToString());
                        answersBuilder.AppendLine(answerTemplate);
                    }

                    var groupTemplate = (await ReadEmbeddedFileAsync(GroupTemplatePath, cancellationToken))
                        .Replace("{GroupName}", WebUtility.HtmlEncode(group.Name))
                        .Replace("{Questions}", answersBuilder.ToString())
                        .Replace("{QuestionsPadding}", string.IsNullOrWhiteSpace(group.Name) ? "0" : "20");

                    groupsBuilder.AppendLine(groupTemplate);
                }

                // The two counts come precomputed from the view model. The legend colors are fixed
                // to the Compliant and NotCompliant statuses, whatever statuses the category's
                // answers have.
                var categoryTemplate = (await ReadEmbeddedFileAsync(CategoryTemplatePath, cancellationToken))
                    .Replace("{CategoryName}", WebUtility.HtmlEncode(category.Name))
                    .Replace("{CompliantCount}", category.CompliantAnswerCount.ToString())
                    .Replace("{NotCompliantCount}", category.NotCompliantAnswerCount.ToString())
                    .Replace("{Groups}", groupsBuilder.ToString())
                    .Replace("{CompliantColor}", EvaluationStatuses.Compliant.GetStatusColorHexCode())
                    .Replace("{NotCompliantColor}", EvaluationStatuses.NotCompliant.GetStatusColorHexCode());

                categoriesBuilder.AppendLine(categoryTemplate);
            }

            var htmlString = (await ReadEmbeddedFileAsync(EvaluationTemplatePath, cancellationToken))
                .Replace("{QuestionnaireName}", WebUtility.HtmlEncode(eval.QuestionnaireName))
                .Replace("{DealerName}", WebUtility.HtmlEncode(eval.DealerName))
                .Replace("{EvaluationDateUtc}", eval.CompletedDateUtc.ToString("MM/dd/yyyy"))
                .Replace("{QuestionnaireBusinessUnitName}", WebUtility.HtmlEncode(eval.QuestionnaireBusinessUnit.Name))
                .Replace("{QuestionnaireLevel}", WebUtility.HtmlEncode(eval.QuestionnaireLevel))
                .Replace("{DsmName}", WebUtility.HtmlEncode(eval.DsmName))
                .Replace("{DistrictName}", WebUtility.HtmlEncode(eval.SalesDistrictName))
                .Replace("{EvaluationStatus}", WebUtility.HtmlEncode(eval.StatusDisplayText))
                .Replace("{EvaluationStatusColor}", EvaluationStatuses.GetStatusColorHexCodes(eval.EvaluationStatusId))
                .Replace("{Categories}", categoriesBuilder.ToString());

            return _pdfProcessor.ConvertHtmlToPdf(htmlString);
        }

        /// <summary>
        /// Reads an embedded resource from the executing assembly as UTF-8 text and returns it
        /// whole.
        /// </summary>
        private async Task<string> ReadEmbeddedFileAsync(string relativePath, CancellationToken cancellationToken)
        {
            var domainName = Assembly.GetExecutingAssembly().GetName().Name;

            // GetManifestResourceStream returns null when no resource has that name. The
            // StreamReader constructor then throws, so a misnamed template fails the whole export.
            using var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream($@"{domainName}.{relativePath}");
            using var reader = new StreamReader(resource, Encoding.UTF8);
            return await reader.ReadToEndAsync(cancellationToken);
        }
    }
}
