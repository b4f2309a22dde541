/*
 * Contract for HTTP calls that return text: a GET, and a POST of a JSON string with extra headers,
 * each with a timeout and a cancellation token.
 */
using OMS.Shared.Common.Managers.Http.Models;

namespace OMS.Shared.Common.Managers.Http;

public interface IHttpRequestClient
{
    Task<HttpTextResponse> GetAsync(string url, TimeSpan timeout, CancellationToken cancellationToken);

    Task<HttpTextResponse> PostJsonAsync(string url, string json, IDictionary<string, string> headers,
        TimeSpan timeout, CancellationToken cancellationToken);
}
