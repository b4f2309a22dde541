/*
 * Sends HTTP requests through one lazily created shared HttpClient, logs each outgoing request
 * with sensitive header values masked, and turns responses into strings or bytes while always
 * disposing them. Each HttpSendAsync overload builds or accepts a request, can attach a
 * per-request timeout as a request property, logs the request through GetRequestInfo, and then
 * sends it. The Handle*AndDispose helpers take the response that comes back, throw HttpException
 * for non-success status codes, and return the body. Header values are printed in clear only when
 * the header is on logHeaderList and not on doNotLogHeaderList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Net.NetworkInformation;
using System.IO;
using static xCore.modLogger;


using System.Data;

using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Runtime.CompilerServices;

using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Microsoft.VisualBasic;

namespace xCore;

public static class xWeb2
{
    /// <summary>
    /// Key under which SetTimeout stores, and GetTimeout reads, the per-request timeout in
    /// request.Properties.
    /// </summary>
    const string RequestTimeout = "RequestTimeout";

    /// <summary>
    /// Created on first use by HttpClient() and then reused for every send in this class.
    /// </summary>
    static HttpClient? _httpClient;
    /// <summary>
    /// Headers whose values are always masked in logs, even if they were also added to
    /// logHeaderList; matching ignores case.
    /// </summary>
    static readonly HashSet<string> doNotLogHeaderList = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        "authorization",
        "proxy-authorization",
        "credential",
        "x-amz-credential",
        "x-amz-security-token",
        "x-ck-origin-source",
        "x-pp-access-token",
    };
    /// <summary>
    /// Allow-list for logging: a header missing from this set is masked, so new headers stay hidden
    /// until added here.
    /// </summary>
    static readonly HashSet<string> logHeaderList = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        "accept",
        "accept-encoding",
        "age",
        "allow",
        "cache-control",
        "connection",
        "content-encoding",
        "content-language",
        "content-length",
        "content-type",
        "content-md5",
        "date",
        "forwarded",
        "from",
        "host",
        "keep-alive",
        "location",
        "origin",
        "postman-token",
        "pragma",
        "referer",
        "referrer-policy",
        "server",
        "traceparent",
        "user-agent",
        "via",
        "www-authenticate",
        "x-amz-cf-id",
        "x-amz-content-sha256",
        "x-amz-date",
        "x-amzn-remapped-www-authenticate",
        "x-amzn-tls-cipher-suite",
        "x-amzn-trace-id",
        "x-aspnet-version",
        "x-cim-session-id",
        "x-cim-refnum",
        "x-ck-external-request-id",
        "x-merchant-id",
        "x-forwarded-for",
        "x-forwarded-proto",
        "x-forwarded-port",
        "x-powered-by",
        "x-recurring-api-version",
        "x-request-id",
        "x-sp-external-request-id",
        "x-transactionid",
    };

	private static HttpClient HttpClient()
	{
        // The client's own Timeout is infinite, so it never cancels a request on time by itself;
        // any time limit has to come from the handler chain.
        return _httpClient ??= new(new TimeoutHandler()
        {
            InnerHandler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
            }
        }) { Timeout = Timeout.InfiniteTimeSpan };
    }

    public static void SetTimeout(HttpRequestMessage request, TimeSpan timeout)
	{
		if (request == null)
		{
			throw new ArgumentNullException(nameof(request));
		}

		// Overwrites any earlier timeout on the same request.
		request.Properties[RequestTimeout] = timeout;
	}

	public static TimeSpan? GetTimeout(HttpRequestMessage request)
	{
		if (request == null)
		{
			throw new ArgumentNullException(nameof(request));
		}

		// Only a stored TimeSpan counts; a missing key or a value of any other type gives null.
		if (request.Properties.TryGetValue(RequestTimeout, out object? timeout) && timeout != null && timeout.GetType() == typeof(TimeSpan))
		{
			return (TimeSpan?)timeout;
		}

		return null;
	}

	public static async Task<HttpResponseMessage> HttpSendAsync(string url, EnumHttpMethod method = EnumHttpMethod.POST, string payload = "", string contentType = "application/json", string acceptHeader = "application/json", Dictionary<string, string>? headers = null, TimeSpan? requestTimeout = null)
	{
		using HttpRequestMessage request = new(new HttpMethod(method.ToString()), url);

		if (requestTimeout != null)
		{
			SetTimeout(request, (TimeSpan)requestTimeout);
		}

		if(acceptHeader.IsNotNullOrWhiteSpace())
        {
			// A blank or whitespace accept value adds no Accept header.
			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(acceptHeader));
        }

		if(headers != null)
        {
            foreach (KeyValuePair<string, string> header in headers)
            {
				// These go on the request headers, not on the content headers, so content headers
				// such as Content-Type belong in contentType instead.
				request.Headers.Add(header.Key, header.Value);
            }
        }

		// An empty payload sends no body, and then contentType is not used.
		if(payload.IsNotNullOrEmpty())
		{
			request.Content = new StringContent(payload, Encoding.UTF8, contentType);
		}

		// Logging happens before sending, so the log shows the request even if the send fails.
		LogRequestInfo(request);

		return await HttpClient().SendAsync(request).ConfigureAwait(false);
	}

	public static async Task<HttpResponseMessage> HttpSendAsync(string url, HttpMethod method, byte[] payload, string contentType = "application/octet-stream", string acceptHeader = "", Dictionary<string, string>? headers = null, TimeSpan? requestTimeout = null)
	{
		using HttpRequestMessage request = new()
		{
			Method = method,
			RequestUri = new Uri(url),
			Content = new StreamContent(new MemoryStream(payload)),
		};

		// The content type is always set here, even for an empty byte array, because this overload
		// always attaches a body.
		request.Content.Headers.ContentType = new MediaTypeHeaderValue(contentType);

		if (requestTimeout != null)
		{
			SetTimeout(request, (TimeSpan)requestTimeout);
		}

		if (acceptHeader.IsNotNullOrWhiteSpace())
		{
			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(acceptHeader));
		}

		if (headers != null)
		{
			foreach (KeyValuePair<string, string> header in headers)
			{
				request.Headers.Add(header.Key, header.Value);
			}
		}

		LogRequestInfo(request);

		return await HttpClient().SendAsync(request).ConfigureAwait(false);
	}

    /// <summary>
    /// The caller builds the request and still owns it: this overload does not dispose it.
    /// </summary>
    public static async Task<HttpResponseMessage> HttpSendAsync(HttpRequestMessage request, TimeSpan? requestTimeout = null)
	{
		if (request == null)
		{
			throw new ArgumentNullException(nameof(request));
		}

		if (requestTimeout != null)
		{
			SetTimeout(request, (TimeSpan)requestTimeout);
		}

		LogRequestInfo(request);

		return await HttpClient().SendAsync(request).ConfigureAwait(false);
	}

	/// <summary>
	/// Joins all values with ";" and masks the result unless the key passes both lists, e.g.
	/// Authorization "Bearer abc" logs as "**** (Length: 10)".
	/// </summary>
	public static string GetHeaderValue(string key, IEnumerable<string> values)
	{
		string value = values.ToJoin(";");

		if(!logHeaderList.Contains(key) || doNotLogHeaderList.Contains(key))
		{
			value = $"**** (Length: {value.Length})";
		}

		return value;
	}

	public static List<string> GetRequestInfo(HttpRequestMessage request)
	{
        try
        {
			Logger.Log("Enter");

			List<string> info =
			[
				$"Host: {request.RequestUri}",
				$"Method: {request.Method}",
			];

			// Only request.Headers is listed, so content headers such as Content-Type and
			// Content-Length do not show up here.
			for (int i = 0; i <= request.Headers.Count()-1; i++)
			{
				string key = request.Headers.Keys().ElementAtOrDefault(i);

				string value = GetHeaderValue(key, request.Headers.GetValues(key));

				info.Add($"[Header {i}] {key}: {value}");
			}

			// Shows an empty value when no timeout was set through SetTimeout.
			info.Add($"Timeout: {GetTimeout(request)}");
			// True only when the Connection header has a "keep-alive" token, compared without
			// regard to case.
			info.Add($"KA: {request.Headers.Connection.Contains("keep-alive", StringComparer.OrdinalIgnoreCase)}");
			info.Add($"PV: {request.Version}");

			return info;
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
			throw;
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Works like GetRequestInfo, but reads the status code, the protocol version and the response
	/// headers.
	/// </summary>
	public static List<string> GetResponseInfo(HttpResponseMessage response)
	{
		try
		{
            Logger.Log("Enter");

            List<string> info =
			[
				$"Status Code: {response.StatusCode}",
				$"Version: {response.Version}",
			];

			for (int i = 0; i <= response.Headers.Count()-1; i++)
			{
				string key = response.Headers.Keys().ElementAtOrDefault(i);

				string value = GetHeaderValue(key, response.Headers.GetValues(key));

				info.Add($"[Header {i}] {key}: {value}");
			}

			return info;
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
			throw;
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	private static void LogRequestInfo(HttpRequestMessage request)
	{
		List<string> info = GetRequestInfo(request);

		info.ForEach(s => Logger.Log(s, ""));
	}

	/// <summary>
	/// Tries the names in order and returns the values of the first header found, joined with "; ";
	/// gives null if headers are null, no names are given, or none of them is present.
	/// </summary>
	public static string? GetByNames(HttpResponseHeaders? headers, params string[]? names)
	{
		if (headers == null)
		{
			return default;
		}

		if (names == null || names.Length==0)
			return default(string);

		IEnumerable<string>? values = null;

		for (int i = 0; i <= names.Length - 1; i++)
		{
			if (headers.TryGetValues(names[i], out values))
			{
				return values.ToJoin("; ");
			}
		}

		return default(string);
	}

	public static string HandleResponseAndDispose(HttpResponseMessage response)
	{
		// If the body cannot be read on a failing status, the reason phrase stays as the message
		// for the HttpException.
		var content = response.ReasonPhrase; //hold the content for any exceptions to leverage
		try
		{
            // .Result blocks the caller until the body has been read, and a read failure reaches
            // the catch wrapped in an AggregateException.
            content = response.Content.ReadAsStringAsync().Result;
        }
		catch (Exception ex)
		{
            Logger.LogException("Error reading content of HttpResponseMessage", ex, "xWeb2.HandleResponseAndDispose");
            // A read failure on a success status is rethrown after disposing. On a failure status
            // the read error is only logged, and the status error below is thrown in its place.
            if (response.IsSuccessStatusCode)
            {
                response.Dispose();
                throw;
            }
		}

        try
		{
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpException(response.StatusCode, content.Nz(response.ReasonPhrase));
            }

            return content;
        }
		finally
		{
			// Disposes on both paths, the return and the HttpException, so callers must not touch
			// the response afterwards.
			response.Dispose();
		}	
	}

    /// <summary>
    /// Same flow as HandleResponseAndDispose, but the awaited read passes on the read exception
    /// itself instead of wrapping it.
    /// </summary>
    public static async Task<string> HandleResponseAndDisposeAsync(HttpResponseMessage response)
    {
        var content = response.ReasonPhrase; //hold the content for any exceptions to leverage
        try
        {
            content = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (Exception ex)
        {
            Logger.LogException("Error reading content of HttpResponseMessage", ex, "xWeb2.HandleResponseAndDisposeAsync");
            if (response.IsSuccessStatusCode)
            {
                response.Dispose();
                throw;
            }
        }

        try
        {
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpException(response.StatusCode, content.Nz(response.ReasonPhrase));
            }

            return content;
        }
        finally
        {
            response.Dispose();
        }
    }

    public static async Task<byte[]> HandleBinaryResponseAndDisposeAsync(HttpResponseMessage response)
    {
        // The status is checked before reading, so a failed response's body is never read and the
        // exception carries only the reason phrase.
        if (!response.IsSuccessStatusCode)
        {
            response.Dispose();
            throw new HttpException(response.StatusCode, response.ReasonPhrase);
        }

        try
        {
            return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (Exception ex)
        {
            Logger.LogException("Error reading content of HttpResponseMessage", ex, "xWeb2.HandleBinaryResponseAndDisposeAsync");
            throw;
        }
        finally
        {
            response.Dispose();
        }
    }

    public static bool IsWebException(Exception ex)
    {
        // Tests the exception's runtime type against HttpException, HttpRequestException and
        // TimeoutException.
        return ex.GetType().In(typeof(HttpException), typeof(HttpRequestException), typeof(TimeoutException));
    }
}
