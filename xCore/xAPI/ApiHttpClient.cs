/*
 * Sends each request as a blocking JSON POST. ProcessRequest serializes the request and builds the
 * URL from the host that ApiHost picks for the current data environment. It can redirect the
 * connection to AlternateIP while keeping the original Host header, and it deserializes the body
 * into TResponse. All instances share one static HttpClient that has no timeout of its own; the
 * per-instance Timeout is applied through a cancellation token instead. Failures are logged and
 * rethrown, and exit is logged in every case.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using xCore.xGateway;

namespace xCore.xAPI
{
    /// <summary>
    /// Posts a request as JSON to a route of the API host of the current data environment and reads
    /// the JSON answer.
    /// </summary>
    public abstract class ApiHttpClient : ApiClient
    {
        /// <summary>
        /// The timeout is infinite so that only the per-call token limits a request. This lets
        /// instances with different Timeout values share the client.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        /// <summary>
        /// Milliseconds.
        /// </summary>
        public int Timeout = 60000;
        public string AlternateIP = "";
        public bool UseAlternateIP;

        protected TResponse ProcessRequest<TResponse>(IApiRequest request, string route)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ProcessRequest");
                string url = modGateway.Url(ApiHost(), route);
                var message = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json")
                };
                if (UseAlternateIP && !string.IsNullOrEmpty(AlternateIP))
                {
                    var uri = new Uri(url);
                    // The connection goes to AlternateIP with the same scheme, port and path. The
                    // Host header keeps the original authority, so the server still sees the name
                    // it expects.
                    message.RequestUri = new UriBuilder(uri) { Host = AlternateIP }.Uri;
                    message.Headers.Host = uri.Authority;
                }
                // When the token cancels, the result is an exception, which the catch below logs
                // and rethrows.
                using var cancel = new CancellationTokenSource(Timeout);
                using HttpResponseMessage response = Client.Send(message, cancel.Token);
                string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    // The message carries the numeric status, the reason and the body, for example
                    // "404 Not Found: " followed by the body.
                    throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}: {body}", null, response.StatusCode);
                }
                return JsonConvert.DeserializeObject<TResponse>(body);
            }
            catch (Exception ex)
            {
                throw modLogger.Logger.LogException_LogOnly(ex, "ProcessRequest");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ProcessRequest");
            }
        }

        private static eHost ApiHost()
        {
            switch (solvodexCore.DataEnvironment)
            {
                case solvodexCore.EnumDataEnvironment.PRD:
                    return eHost.API;
                case solvodexCore.EnumDataEnvironment.DEV:
                    return eHost.DEV_API;
                case solvodexCore.EnumDataEnvironment.TST:
                    return eHost.TST_API;
                default:
                    // ApiHost runs inside ProcessRequest's try, so this exception is also logged
                    // before it propagates.
                    throw new solvodexCore.EnvironmentNotSupportedException(solvodexCore.DataEnvironment);
            }
        }
    }
}
