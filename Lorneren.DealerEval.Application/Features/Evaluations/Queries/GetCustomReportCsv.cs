/*
 * Builds a CSV export of filtered evaluations and returns the file as bytes. The handler filters
 * the repository's evaluations, orders them by completion date with the newest first, and loads
 * them once. IncludeQuestionsAndAnswers then picks the row shape: one row per answer, repeating
 * the evaluation's fields, or one row per evaluation. csvProcessor writes the rows with the class
 * map for that row type.
 */
using AutoMapper;
using CsvHelper;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Application.Features.Report.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Queries;

public class GetCustomReportCsv
{
    /// <summary>
    /// IncludeQuestionsAndAnswers chooses which of the two CSV layouts the handler produces.
    /// </summary>
    public record Query : SortData, IRequest<byte[]>
    {
        public EvaluationsSearchFilters Filters { get; set; } = new();
        public bool IncludeQuestionsAndAnswers { get; set; }
    }

    public class Handler(IRepository<MostRecentStatusEvaluation> repo, IMapper mapper, ICsvProcessor csvProcessor)
        : IRequestHandler<Query, byte[]>
    {
        public async Task<byte[]> Handle(Query request, CancellationToken cancellationToken)
        {
            // This only composes the query, and nothing runs until ToListAsync. Both branches
            // build on it, so they share the same filters and ordering.
            var query = repo
                .Items
                .ApplyEvaluationViewModelIncludes()
                .FilterQuery(request.Filters)
                .OrderByDescending(x => x.CompletedDateUtc);

            if (request.IncludeQuestionsAndAnswers)
            {
                //we have to use a different query reading from evaluation answers
                var withAnswer = query.Include(x => x.EvaluationAnswers)
                    .ThenInclude(e => e.EvaluationAnswerImages);

                var evaluations = await withAnswer.ToListAsync(cancellationToken);

                // The overview model arranges answers under their question categories and groups,
                // and the loop below walks that nesting.
                var mapped = mapper.Map<List<EvaluationOverviewViewModel>>(evaluations);

                var andAnswerList = new List<EvaluationWithAnswerDto>();
                foreach (var evaluation in mapped)
                {
                    // This flattens the categories, then the groups, then the answers, and sorts
                    // by SortOrder within each evaluation. An evaluation with three answers gives
                    // three rows with the same evaluation fields. An evaluation with no answers
                    // gives no rows at all.
                    foreach (var answer in evaluation.QuestionCategories.SelectMany(x => x.QuestionGroups).SelectMany(x => x.EvaluationAnswers).OrderBy(x => x.SortOrder))
                    {
                        var dto = new EvaluationWithAnswerDto
                        {
                            Id = evaluation.Id,
                            CompletedDateUtc = evaluation.CompletedDateUtc,
                            DealerName = evaluation.DealerName,
                            DsmName = evaluation.DsmName,
                            SalesZoneName = evaluation.SalesZoneName,
                            SalesDistrictName = evaluation.SalesDistrictName,
                            DbmZoneName = evaluation.DbmZoneName,
                            DbmDistrictName = evaluation.DbmDistrictName,
                            State = evaluation.State,
                            QuestionnaireName = evaluation.QuestionnaireName,
                            EvaluationTypeId = evaluation.EvaluationTypeId,
                            EvaluationStatusId = evaluation.EvaluationStatusId,
                            StatusDisplayText = evaluation.StatusDisplayText,
                            QuestionCategory = answer.QuestionCategory,
                            QuestionGroup = answer.QuestionGroup,
                            QuestionDescription = answer.QuestionDescription,
                            Notes = answer.Notes,
                            StatusId = answer.StatusId,
                            UpdatedReason = answer.UpdatedReason
                        };
                        andAnswerList.Add(dto);
                    }
                }

                // The method returns here, so the per-evaluation export below runs only when
                // answers were not requested.
                return await csvProcessor.WriteFileAsync<EvaluationWithAnswerDto, EvaluationWithAnswerCsvMap>(andAnswerList, cancellationToken);
            }

            // The query runs here without the answer includes, so each evaluation becomes exactly
            // one CSV row.
            var res = await query.ToListAsync(cancellationToken);

            var csvMapped = mapper.Map<List<EvaluationViewModel>>(res);

            return await csvProcessor.WriteFileAsync<EvaluationViewModel, EvaluationViewModelCsvMap<EvaluationViewModel>>(csvMapped, cancellationToken);
        }
    }
}
