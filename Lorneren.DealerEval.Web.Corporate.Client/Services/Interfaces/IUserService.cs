/*
 * Declares reading the user identity directly, not wrapped in ApiResult, and uploading users from
 * a multipart form the caller builds.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Identity.Models;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface IUserService
{
    Task<UserIdentityResponse> GetUserIdentityAsync();
    Task<ApiResult> UploadUsersAsync(MultipartFormDataContent content);
}
