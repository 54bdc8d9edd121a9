/*
 * Client for user endpoints. The identity lookup goes through the envelope-unwrapping GET helper,
 * while the upload posts multipart content and returns the whole ApiResult.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Identity.Models;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class UserService(HttpClient client) : IUserService
{
    private readonly HttpClient _client = client;

    public async Task<UserIdentityResponse?> GetUserIdentityAsync()
        => await _client.GetApiResultAsync<UserIdentityResponse>("api/user");

    public async Task<ApiResult> UploadUsersAsync(MultipartFormDataContent content)
    {
        // No status check, so the ApiResult a failed upload sends back is still read and returned.
        // The null-forgiving operator only silences the compiler; a null body still comes back as
        // null.
        var response = await _client.PostAsync(ApiRoutes.Users.Upload, content);

        return (await response.Content.ReadFromJsonAsync<ApiResult>())!;
    }
}
