/*
 * Extension helpers that send a request with HttpClient and deserialize the JSON reply. Most of
 * them check the status and then unwrap the Data of an ApiResult<T> envelope. GetAsync and the
 * HttpContent overload of PostWithApiResultAsync instead read the body directly as the requested
 * type.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public static class ServiceExtensions
{
    /// <summary>
    /// No status check here, so the body of an error response is also parsed as TResponse.
    /// </summary>
    public static async Task<TResponse?> GetAsync<TResponse>(this HttpClient client, string requestUri)
    {
        var response = await client.GetAsync(requestUri);

        return await response.Content.ReadFromJsonAsync<TResponse>();
    }

    public static async Task<TResponse?> GetApiResultAsync<TResponse>(this HttpClient client, string requestUri)
    {
        var response = await client.GetAsync(requestUri);

        return await response.EnsureSuccessfulApiResult<TResponse>();
    }

    /// <summary>
    /// Serializes the body with JsonSerializer's default options and sends it as UTF-8
    /// application/json.
    /// </summary>
    public static async Task<TResponse?> PostWithApiResultAsync<TBody, TResponse>(this HttpClient client, string requestUri, TBody body)
    {
        var requestBody = JsonSerializer.Serialize(body);

        var response = await client.PostAsync(requestUri, new StringContent(requestBody, Encoding.UTF8, "application/json"));

        return await response.EnsureSuccessfulApiResult<TResponse>();
    }

    /// <summary>
    /// Despite its name, this overload reads the body as TResponse itself, not through the
    /// ApiResult envelope.
    /// </summary>
    public static async Task<TResponse?> PostWithApiResultAsync<TResponse>(this HttpClient client, string requestUri, HttpContent content)
    {
        var response = await client.PostAsync(requestUri, content);

        return await response.EnsureSuccessfulResult<TResponse>();
    }

    private static async Task<T?> EnsureSuccessfulResult<T>(this HttpResponseMessage response)
    {
        response.EnsureSuccessStatusCode();

        return await response.Content.ReadFromJsonAsync<T>();
    }

    private static async Task<T?> EnsureSuccessfulApiResult<T>(this HttpResponseMessage response)
    {
        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<T>>();

        // A null body yields default(T): null for reference types, zero or the empty value for
        // value types.
        return result is not null ? result.Data : default;
    }

    /// <summary>
    /// Posts the search request and returns an empty PagedResult when the body or Data is null.
    /// </summary>
    public static async Task<PagedResult<T>> SearchAsync<T, TRequest>(this HttpClient client, string url, TRequest request) 
    {
        var response = await client.PostAsJsonAsync(url, request);

        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<PagedResult<T>>>();

        return result?.Data ?? new PagedResult<T>();
    }
}
