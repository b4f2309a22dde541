/*
 * Sends GET and JSON POST requests and returns the status code with the body read as text. Each
 * call passes a factory that builds a fresh request, and SendAsync takes a shared HttpClient from
 * a cache keyed by timeout, so calls with the same timeout reuse one client. Dispose releases
 * every cached client and empties the cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OMS.Shared.Common.Managers.Http.Models;

namespace OMS.Shared.Common.Managers.Http;

public class HttpRequestClient : IHttpRequestClient, IDisposable
{
    /// <summary>
    /// Keyed by timeout; entries stay until Dispose.
    /// </summary>
    private readonly ConcurrentDictionary<TimeSpan, HttpClient> _clients = new ConcurrentDictionary<TimeSpan, HttpClient>();

    public Task<HttpTextResponse> GetAsync(string url, TimeSpan timeout, CancellationToken cancellationToken)
    {
        return SendAsync(() => new HttpRequestMessage(HttpMethod.Get, url), timeout, cancellationToken);
    }

    public Task<HttpTextResponse> PostJsonAsync(string url, string json, IDictionary<string, string> headers, TimeSpan timeout, CancellationToken cancellationToken)
    {
        return SendAsync(() => BuildJsonPost(url, json, headers), timeout, cancellationToken);
    }

    public void Dispose()
    {
        foreach (var client in _clients.Values)
        {
            client.Dispose();
        }

        _clients.Clear();
    }

    private HttpRequestMessage BuildJsonPost(string url, string json, IDictionary<string, string> headers)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, url)
        {
            Content = new StringContent(json, Encoding.UTF8, "application/json")
        };

        if (headers != null)
        {
            foreach (var header in headers)
            {
                // These go on the request headers, not the content headers, so content headers
                // such as Content-Type are rejected here; StringContent already sets the content
                // type.
                request.Headers.Add(header.Key, header.Value);
            }
        }

        return request;
    }

    private async Task<HttpTextResponse> SendAsync(Func<HttpRequestMessage> buildRequest, TimeSpan timeout, CancellationToken cancellationToken)
    {
        // HttpClient.Timeout applies to all requests on an instance, so one client is cached per distinct timeout.
        var client = _clients.GetOrAdd(timeout, requested => new HttpClient { Timeout = requested });

        // The request and response are disposed once the body is read, and non-success status
        // codes come back as a result rather than an exception.
        using (var request = buildRequest())
        using (var response = await client.SendAsync(request, cancellationToken))
        {
            var body = await response.Content.ReadAsStringAsync(cancellationToken);
            return new HttpTextResponse((int)response.StatusCode, body);
        }
    }
}
