/*
 * Maps the evaluation routes and the current user's detail route onto MediatR requests. Most
 * routes hang off one group, so they share the api/evaluations prefix and its authorization rule.
 * Routes that change data pass the caller's user account id from the claims into the command. The
 * dealer app's sync routes pass the Auth0 id instead. Where a body and a route id both name the
 * evaluation or answer, the route value is written over the body's before sending.
 */
using System.Security.Claims;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Features.EvaluationAnswers.Commands;
using Lorneren.DealerEval.Application.Features.Evaluations.Commands;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using Lorneren.DealerEval.Application.Features.UserAccounts.Queries;
using Lorneren.DealerEval.Web.Corporate.Api;
using MediatR;
using DealerAppEvaluation = Lorneren.DealerEval.Domain.Data.Dealer.Entities.Evaluation;

namespace Lorneren.DealerEval.Web.Corporate.Endpoints;

public static class EvaluationEndpoints
{
    public static void MapEvaluationEndpoints(this IEndpointRouteBuilder app)
    {
        // RequireAuthorization on the group applies to every route mapped through it. Routes
        // mapped on app instead, like api/user/detail below, need their own call.
        var evaluations = app.MapGroup("api/evaluations").RequireAuthorization();

        evaluations.MapPost("search", (SearchEvaluations.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken));

        evaluations.MapPost("export/csv", (GetEvaluationsCsv.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken));

        // The deleting user comes from the claims, so the body plays no part in who is recorded.
        evaluations.MapDelete("{id:guid}", (Guid id, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new DeleteEvaluation.Command { EvaluationId = id, CurrentUserAccountId = user.GetUserAccountId() }, cancellationToken));

        evaluations.MapGet("{id:guid}/overview", (Guid id, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetEvaluationOverview.Query(id), cancellationToken));

        evaluations.MapGet("{id:guid}/overview/export/csv", (Guid id, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetEvaluationOverviewCsv.Query(id), cancellationToken));

        evaluations.MapGet("{id:guid}/overview/export/pdf", (Guid id, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetEvaluationOverviewPdf.Query(id), cancellationToken));

        // The record copy replaces any EvaluationId in the body with the path's id. For example, a
        // body naming one evaluation posted to another's path searches the path's.
        evaluations.MapPost("{id:guid}/history", (Guid id, SearchEvaluationHistory.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query with { EvaluationId = id }, cancellationToken));

        evaluations.MapPost("{id:guid}/override", (Guid id, OverrideRequestModel request, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new OverrideEvaluation.Command(id, request, user.GetUserAccountId()), cancellationToken));

        // Only answerId is bound from the path, and the evaluation id segment just has to parse as
        // a Guid for the route to match.
        evaluations.MapPut("{id:guid}/answers/{answerId:guid}", (Guid answerId, EvaluationAnswerViewModel answer, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
        {
            // The view model is mutated in place so the path's answer id wins over the body's
            // before the command is built.
            answer.EvaluationAnswerId = answerId;
            return sender.SendApiAsync(new UpdateEvaluationAnswer.Command(answer, user.GetUserAccountId()), cancellationToken);
        });

        // The dealer app's sync (beside api/dealers/images/sync/up): evaluations up and down, and the user's account detail.
        evaluations.MapPost("sync/up", (IList<DealerAppEvaluation> request, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new UploadEvaluations.Command(request, user.GetAuth0Id()), cancellationToken));

        evaluations.MapPost("sync/down", (EvaluationSyncRequest request, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetEvaluationsForSync.Query(user.GetAuth0Id(), request), cancellationToken));

        // This route is mapped on app rather than the group, so it lives outside api/evaluations
        // and carries its own authorization.
        app.MapGet("api/user/detail", (ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetUserAccountDetailByAuth0Id.Query(user.GetAuth0Id()), cancellationToken)).RequireAuthorization();
    }
}
