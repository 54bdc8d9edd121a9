using Microsoft.JSInterop;

namespace Lorneren.DealerEval.Web.Corporate.Client.Authentication;

/// <summary>
/// HTTP message handler that fetches a xsrf token and adds it to each request
/// </summary>
public class XsrfHttpMessageHandler : DelegatingHandler
{
    private readonly IJSRuntime _js;

    /// <inheritdoc />
    public XsrfHttpMessageHandler(IJSRuntime js)
    {
        _js = js;
    }

    /// <inheritdoc />
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var xsrfToken = await _js.InvokeAsync<string>("getAntiForgeryToken", cancellationToken);

        // An empty token triggers up to ten further calls with no delay between them; whatever the
        // last call returns goes into the header.
        for (var i = 0; string.IsNullOrEmpty(xsrfToken) && i < 10; i++)
        {
            xsrfToken = await _js.InvokeAsync<string>("getAntiForgeryToken", cancellationToken);
        }

        request.Headers.Add("X-XSRF-TOKEN", xsrfToken);
        return await base.SendAsync(request, cancellationToken);
    }
}
