/*
 * An AutoMapper profile that turns evaluation entities into view models. The base map flattens an
 * evaluation's dealer, districts, zones and creator into flat fields. The overview map reuses that
 * base and adds the evaluation's answers, nested by category and then by question group. Those
 * nested answers are converted through the answer map. Answer history lists are mapped by matching
 * property names.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Features.Evaluations;

public class EvaluationMapping : Profile
{
    /// <summary>
    /// AutoMapper registers these maps when the profile is built.
    /// </summary>
    public EvaluationMapping()
    {
        // DsmName joins first and last name with one space, so "Ann" and "Lee" become "Ann Lee".
        // The type goes through EvaluationTypes.FromValue rather than being copied as a raw id.
        // Status display text is computed by EvaluationStatusDisplayValueResolver.
        CreateMap<MostRecentStatusEvaluation, EvaluationViewModel>()
            .ForMember(dest => dest.Id, opts => opts.MapFrom(src => src.EvaluationId))
            .ForMember(dest => dest.CompletedDateUtc, opts => opts.MapFrom(src => src.CompletedDateUtc))
            .ForMember(dest => dest.DealerId, opts => opts.MapFrom(src => src.Dealer.DealerId))
            .ForMember(dest => dest.DealerName, opts => opts.MapFrom(src => src.Dealer.DealerName))
            .ForMember(dest => dest.DsmId, opts => opts.MapFrom(src => src.CreatedByUserAccountId))
            .ForMember(dest => dest.DsmName, opts => opts.MapFrom(src => string.Format("{0} {1}", src.CreatedByUserAccount.FirstName, src.CreatedByUserAccount.LastName)))
            .ForMember(dest => dest.SalesZoneName, opts => opts.MapFrom(src => src.Dealer.SalesDistrict.Zone.ZoneName))
            .ForMember(dest => dest.SalesDistrictName, opts => opts.MapFrom(src => src.Dealer.SalesDistrict.DistrictName))
            .ForMember(dest => dest.DbmZoneName, opts => opts.MapFrom(src => src.Dealer.DbmDistrict.Zone.ZoneName))
            .ForMember(dest => dest.DbmDistrictName, opts => opts.MapFrom(src => src.Dealer.DbmDistrict.DistrictName))
            .ForMember(dest => dest.State, opts => opts.MapFrom(src => src.Dealer.State))
            .ForMember(dest => dest.QuestionnaireName, opts => opts.MapFrom(src => src.QuestionnaireName))
            .ForMember(dest => dest.EvaluationTypeId, opts => opts.MapFrom(src => EvaluationTypes.FromValue(src.EvaluationTypeId)))
            .ForMember(dest => dest.EvaluationStatusId, opts => opts.MapFrom(src => src.EvaluationStatusId))
            .ForMember(dest => dest.StatusDisplayText, opts => opts.MapFrom<EvaluationStatusDisplayValueResolver>());

        // IncludeBase copies every member rule from the map above, so only the extra fields are
        // set here. Categories and groups are ordered by the smallest SortOrder among their
        // answers. For example, category A with orders 5 and 9 comes after category B with orders
        // 2 and 7. Answers inside a group keep their original order in EvaluationAnswers, since
        // GroupBy does not sort them. No answers gives an empty category list.
        CreateMap<MostRecentStatusEvaluation, EvaluationOverviewViewModel>()
            .IncludeBase<MostRecentStatusEvaluation, EvaluationViewModel>()
            .ForMember(dest => dest.QuestionnaireLevel, opts => opts.MapFrom(src => src.QuestionnaireLevel))
            .ForMember(dest => dest.QuestionnaireBusinessUnit, opts => opts.MapFrom(src => BusinessUnits.FromValue(src.QuestionnaireBusinessUnitId)))
            .ForMember(dest => dest.QuestionnaireRole, opts => opts.MapFrom(src => Roles.FromValue(src.QuestionnaireRoleId)))
            .ForMember(dest => dest.QuestionCategories, opts => opts.MapFrom(
                (src, dest, destMember, context) =>
                    src.EvaluationAnswers.GroupBy(answer => answer.QuestionCategory)
                    .OrderBy(catGroup => catGroup.Min(answer => answer.SortOrder))
                    .Select(catGroup => new EvaluationOverviewCategoryViewModel()
                    {
                        Name = catGroup.Key,
                        QuestionGroups = catGroup.GroupBy(answer => answer.QuestionGroup)
                                                 .OrderBy(groupGroup => groupGroup.Min(answer => answer.SortOrder))
                                                 .Select(groupGroup => new EvaluationOverviewGroupViewModel()
                                                 {
                                                     Name = groupGroup.Key,
                                                     EvaluationAnswers = context.Mapper.Map<List<EvaluationAnswerViewModel>>(groupGroup.ToArray())
                                                 })
                                                 .ToList()
                    })
                    .ToList()));

        // Used by the overview map through context.Mapper. PhotoUrls takes the Url of each
        // attached image.
        CreateMap<EvaluationAnswer, EvaluationAnswerViewModel>()
            .ForMember(dest => dest.PhotoUrls, opts => opts.MapFrom(src => src.EvaluationAnswerImages.Select(image => image.Url)))
            .ForMember(dest => dest.StatusId, opts => opts.MapFrom(src => EvaluationStatuses.FromValue(src.EvaluationStatusId)));

        // There are no explicit member rules, so properties are matched by name.
        CreateMap<EvaluationAnswerHistoryList, EvaluationAnswerHistoryListViewModel>();
    }
}
