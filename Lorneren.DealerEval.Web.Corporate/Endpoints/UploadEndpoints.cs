/*
 * Maps the upload routes and the template links. Dealer and user CSVs arrive as multipart files,
 * and their commands pair the file with the uploader's Auth0 id from the claims. The dealer app
 * posts dealer photos as a JSON list. The template routes read the configured URLs and redirect
 * the caller there.
 */
using System.Security.Claims;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Configuration;
using Lorneren.DealerEval.Application.Features.Dealers.Commands;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Features.UserAccounts.Commands;
using Lorneren.DealerEval.Web.Corporate.Api;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace Lorneren.DealerEval.Web.Corporate.Endpoints;

/// <summary>Uploads: dealer CSV, dealer photos (corporate site and dealer app), user CSV, and the CSV templates.</summary>
public static class UploadEndpoints
{
    public static void MapUploadEndpoints(this IEndpointRouteBuilder app)
    {
        // The file binds from the multipart form field named "Upload", not from the parameter
        // name.
        app.MapPost("api/dealers/upload", ([FromForm(Name = "Upload")] IFormFile file, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new UploadDealers.Command(user.GetAuth0Id(), file), cancellationToken)).RequireAuthorization();

        // The images arrive as a JSON array in the body, not as form files.
        app.MapPost("api/dealers/images/sync/up", (IList<DealerImageUploadRequest> images, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new UploadDealerImages.Command(images, user.GetAuth0Id()), cancellationToken)).RequireAuthorization();

        app.MapPost("api/user/upload", ([FromForm(Name = "Upload")] IFormFile file, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new UploadUserAccounts.Command(user.GetAuth0Id(), file), cancellationToken)).RequireAuthorization();

        // The templates are files of the server (wwwroot/templates) at the URLs the settings name.
        app.MapGet("api/dealers/template", (IOptions<AzureBlobStorageConfiguration> options) =>
            Results.Redirect(options.Value.DealerUploadTemplateUrl)).RequireAuthorization();

        // As with the dealer template, the target is taken as-is from
        // AzureBlobStorageConfiguration.
        app.MapGet("api/user/template", (IOptions<AzureBlobStorageConfiguration> options) =>
            Results.Redirect(options.Value.UserUploadTemplateUrl)).RequireAuthorization();
    }
}
