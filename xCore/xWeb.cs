/*
 * Wraps HTTP downloads and uploads in static helpers that log entry, exit and failures, either
 * through pooled WebClient subclasses or, for the async variants, through xWeb2.HttpSendAsync and
 * xWeb2.HandleResponseAndDisposeAsync. Most synchronous helpers build a local ExecuteThis function
 * and run it once. If that first attempt fails with a name-resolution message and an alternate IP
 * was given, they run it again against the IP and send the original host name in the Host header.
 * DetermineUrl and DetermineHost compute the rewritten URL and Host value for each attempt, and
 * MyWebClient hands out clients cached per thread and per request settings in the shared myClients
 * dictionary. Every xWebClient construction also resets the process-wide default proxy and TLS
 * settings through TryConfigureTls13, which delegates to TryConfigureTls12.
 */
using System;
using System.Collections.Specialized;
using Microsoft.VisualBasic.CompilerServices;
using System.Net;
using System.Text;
using System.IO;
using xCore;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
namespace xCore
{
    /// <summary>
    /// Holds no instance state; the only shared state is the static client cache and the chosen
    /// security protocol, and any calling thread can reach both.
    /// </summary>
    public static class xWeb
    {

        /// <summary>
        /// WebClient that applies its own timeout, keep-alive flag and content length to every
        /// request it creates, and remembers the status code of the last successful response.
        /// </summary>
        public class xWebClient : WebClient
        {
            /// <summary>
            /// Copied to each request; true selects HTTP/1.1 with keep-alive, false selects
            /// HTTP/1.0. MyWebClient resets it to false every time it hands out a client, so a
            /// caller that wants keep-alive must set it afterward, as DownloadString does.
            /// </summary>
            public bool KeepAlive;
            /// <summary>
            /// Applied to the request only when non-zero, so the default of 0 leaves the length to
            /// WebClient.
            /// </summary>
            public long ContentLength;
            /// <summary>
            /// Request timeout in milliseconds, fixed at construction and also part of the cache
            /// key in MyWebClient.
            /// </summary>
            int MyTimeout;
            /// <summary>
            /// Set only when a response is obtained; a failed request leaves the value from the
            /// previous call in place.
            /// </summary>
            public HttpStatusCode StatusCode;
            /// <summary>
            /// Header names whose values are written as &lt;REDACTED&gt; in the request log;
            /// Contains matches them by exact name.
            /// </summary>
            public IEnumerable<string> MyPrivateHeaders;
            /// <summary>
            /// Besides storing settings, this changes process-wide state: it sets the TLS protocol
            /// via TryConfigureTls13 and sets WebRequest.DefaultWebProxy to null. A null header
            /// list becomes an empty array so GetWebRequest can call Contains without a null check.
            /// </summary>
            public xWebClient(int timeout, IEnumerable<string> privateHeaders = null)
            {
                KeepAlive = false;
                MyTimeout = timeout;
                TryConfigureTls13();
                WebRequest.DefaultWebProxy = null;
                if (privateHeaders == null)
                {
                    MyPrivateHeaders = Array.Empty<string>();
                }
                else
                {
                    MyPrivateHeaders = privateHeaders;
                }

            }
            /// <summary>
            /// Called by WebClient for each request; the cast to HttpWebRequest assumes an http or
            /// https address, and another scheme would make it throw InvalidCastException.
            /// </summary>
            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = (HttpWebRequest)base.GetWebRequest(address);
                modLogger.Logger.Log($"Host: {address.Host}:{address.Port}", "GetWebRequest");
                // Headers are logged before the timeout and keep-alive settings are applied, so
                // those settings appear only in the summary line below; a header's value is
                // replaced by <REDACTED> when its name is listed in MyPrivateHeaders.
                for (int i = 0, loopTo = request.Headers.Count - 1; i <= loopTo; i += 1)
                    modLogger.Logger.Log($"[Header {i}] {request.Headers.Keys[i]}: {(MyPrivateHeaders.Contains(request.Headers.Keys[i]) ? "<REDACTED>" : request.Headers[i])}", "GetWebRequest");
                if (ContentLength != 0L)
                    request.ContentLength = ContentLength;
                request.Timeout = MyTimeout;
                request.KeepAlive = KeepAlive;
                // Keep-alive and protocol version move together: HTTP/1.0 is used whenever
                // keep-alive is off.
                if (KeepAlive)
                    request.ProtocolVersion = HttpVersion.Version11;
                else
                    request.ProtocolVersion = HttpVersion.Version10;
                request.AllowAutoRedirect = true;
                modLogger.Logger.Log($"Timeout: {request.Timeout}, KA: {request.KeepAlive}, PV: {request.ProtocolVersion}", "GetWebRequest");
                return request;
            }
            /// <summary>
            /// Records the status only on success; exceptions, such as the WebException raised for
            /// error status codes, are rethrown untouched so the caller decides whether to fall
            /// back or read the error body.
            /// </summary>
            protected override WebResponse GetWebResponse(WebRequest request)
            {
                try
                {
                    var response = (HttpWebResponse)base.GetWebResponse(request);
                    StatusCode = response.StatusCode;
                    return response;
                }
                catch (Exception)
                {
                    // not logging this here, only action on it which is from the caller
                    throw;
                }
            }
        }


        /// <summary>
        /// Signature of the attempt functions run by the private Post. The client is passed by
        /// reference so an attempt can receive a caller-supplied client or null, and the flag says
        /// whether to target the alternate IP. The result is boxed as object, and the public Post
        /// casts it back to byte[].
        /// </summary>
        public delegate object ExecutePostDelegate(ref xWebClient client, bool useAlternateIp);

        /// <summary>
        /// Downloads a response as text through a pooled client. Unlike the other synchronous
        /// helpers, it catches only WebException for the DNS fallback and adds no enter, exit or
        /// failure logging of its own. For a URL with host H and alternate IP A, the fallback
        /// attempt requests the URL with H replaced by A and sends Host: H.
        /// </summary>
        public static string DownloadString(string address, string userAgent = "", int timeout = 60000, string cacheControl = "", string alternateIP = "", bool useAlternateIP = false, bool keepAlive = false)
        {
            string ExecuteThis(bool useAlternate)
            {
                var myClient = xWeb.MyWebClient(timeout, "", userAgent, cacheControl, Conversions.ToString(xWeb.DetermineHost(address, alternateIP, useAlternate)));
                // Set after MyWebClient because that call resets KeepAlive to false on every
                // client it returns.
                myClient.KeepAlive = keepAlive;
                return myClient.DownloadString(DetermineUrl(address, alternateIP, useAlternate));
            }

            try
            {
                // The fallback applies at most once: the filter requires an alternate IP and that
                // this attempt was not already using it, so a failure on the IP attempt propagates
                // to the caller.
                return ExecuteThis(useAlternateIP);
            }
            catch (WebException ex)
            when (!string.IsNullOrEmpty(alternateIP) && 
                    !useAlternateIP &&
                    ex.Message.StartsWith("the remote name could not be resolved:", StringComparison.OrdinalIgnoreCase))
            {
                // check if the exception was from a DNS failure
                // and if so just use the IP instead of the failed hostname
                modLogger.Logger.Log("DNS Error: " + ex.Message, "DownloadString");
                modLogger.Logger.Log("DNS Fallback to IP: " + alternateIP, "DownloadString");
                return ExecuteThis(true);
            }
        }

        /// <summary>
        /// Async text download that passes the timeout to xWeb2.HttpSendAsync as a TimeSpan. Its
        /// DNS filter also accepts messages containing "no such host", and it matches that text
        /// anywhere in the message rather than only at the start.
        /// </summary>
        public static async Task<string> DownloadStringAsync(string address, string userAgent = "", int timeout = 60000, string cacheControl = "", string library = "", string alternateIP = "", bool useAlternateIP = false)
        {
            try
            {
                modLogger.Logger.Log("Enter", "DownloadStringAsync");
                // Each attempt builds a new HttpRequestMessage, since a request message cannot be
                // sent twice; the IP attempt differs only in its rewritten URL.
                async Task<string> ExecuteThis(bool useAlternate)
                {
                    HttpResponseMessage response = await xWeb2.HttpSendAsync(new HttpRequestMessage
                    {
                        Method = HttpMethod.Get,
                        RequestUri = new Uri(DetermineUrl(address, alternateIP, useAlternate))
                    }, TimeSpan.FromMilliseconds(timeout)).ConfigureAwait(false);
                    return await xWeb2.HandleResponseAndDisposeAsync(response).ConfigureAwait(false);
                }

                try
                {
                    string res;
                    res = await ExecuteThis(useAlternateIP).ConfigureAwait(false);
                    return res;
                }
                catch (Exception ex) when (!string.IsNullOrEmpty(alternateIP) &&
                                            !useAlternateIP &&
                                            ex.Message.ContainsAny(StringComparison.OrdinalIgnoreCase, new[] { "the remote name could not be resolved:", "no such host" }))
                {
                    // The catch only logs; control then leaves the inner try and reaches the retry
                    // below. The retry runs only when this filter matched, because success returns
                    // and other exceptions go to the outer catch.
                    modLogger.Logger.Log("DNS Error: " + ex.Message, "DownloadStringAsync");
                    modLogger.Logger.Log("DNS Fallback to IP: " + alternateIP, "DownloadStringAsync");
                }
                return await ExecuteThis(true).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Every failure, including a failed retry, is logged with the URL and rethrown
                // unchanged.
                modLogger.Logger.LogException_LogOnly(ex, "DownloadStringAsync");
                modLogger.Logger.Log("URL: " + address, "DownloadStringAsync");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "DownloadStringAsync");
            }
        }

        /// <summary>
        /// Returns the raw response body bytes. It uses the same single DNS fallback as
        /// DownloadString, except that an exception of any type with a matching message qualifies,
        /// and failures are logged with the URL before being rethrown.
        /// </summary>
        public static byte[] DownloadData(string address, string userAgent = "", int timeout = 60000, string cacheControl = "", string library = "", string alternateIP = "", bool useAlternateIP = false)
        {
            // use a 60 second timeout because this function is used for downloading files

            byte[] ExecuteThis(bool useAlternate)
            {
                return xWeb.MyWebClient(timeout, "", userAgent, cacheControl, Conversions.ToString(xWeb.DetermineHost(address, alternateIP, useAlternate))).DownloadData(DetermineUrl(address, alternateIP, useAlternate));
            }
            try
            {
                modLogger.Logger.Log("Enter", "DownloadData");
                try
                {
                    return ExecuteThis(useAlternateIP);
                }
                catch (Exception ex) when (!string.IsNullOrEmpty(alternateIP) &&
                                            !useAlternateIP &&
                                            ex.Message.StartsWith("the remote name could not be resolved:", StringComparison.OrdinalIgnoreCase))
                {
                    modLogger.Logger.Log("DNS Error: " + ex.Message, "DownloadData");
                    modLogger.Logger.Log("DNS Fallback to IP: " + alternateIP, "DownloadData");
                    return ExecuteThis(true);
                }
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "DownloadData");
                modLogger.Logger.Log("URL: " + address, "DownloadData");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "DownloadData");
            }
        }

        /// <summary>
        /// Saves the response body to fileName. Its default timeout is 120000 ms, twice the other
        /// helpers' default, and it sends no user agent, content type or cache control headers.
        /// </summary>
        public static void DownloadFile(string address, string fileName, int timeout = 120000, string alternateIP = "", bool useAlternateIP = false)
        {
            void ExecuteThis(bool useAlternate)
            {
                xWeb.MyWebClient(timeout, "", "", "", Conversions.ToString(xWeb.DetermineHost(address, alternateIP, useAlternate))).DownloadFile(DetermineUrl(address, alternateIP, useAlternate), fileName);
            }

            try
            {
                modLogger.Logger.Log("Enter", "DownloadFile");
                try
                {
                    ExecuteThis(useAlternateIP);
                    return;
                }
                catch (Exception ex) when (!string.IsNullOrEmpty(alternateIP) &&
                                                !useAlternateIP &&
                                                ex.Message.StartsWith("the remote name could not be resolved:", StringComparison.OrdinalIgnoreCase))
                {
                    modLogger.Logger.Log("DNS Error: " + ex.Message, "DownloadFile");
                    modLogger.Logger.Log("DNS Fallback to IP: " + alternateIP, "DownloadFile");
                    // If the retry also fails, its exception goes to the outer catch, where it is
                    // logged with the original address rather than the IP URL.
                    ExecuteThis(true);
                }
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "DownloadFile");
                modLogger.Logger.Log("URL: " + address, "DownloadFile");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "DownloadFile");
            }
        }

        /// <summary>
        /// POSTs data as a string with the given content type and returns the response body. With
        /// webEx true, a WebException that carries a response, such as one for an HTTP error
        /// status, becomes a normal return of that error body; a WebException without a response is
        /// logged and rethrown like any other failure.
        /// </summary>
        public static string UploadString(string address, string data, string contentType, int timeout = 60000, bool webEx = false, string alternateIP = "", bool useAlternateIP = false)
        {
            string ExecuteThis(bool useAlternate)
            {
                // contentType is part of the client cache key, so each content type gets its own
                // pooled client per thread.
                return xWeb.MyWebClient(timeout, contentType, "", "", Conversions.ToString(xWeb.DetermineHost(address, alternateIP, useAlternate))).UploadString(DetermineUrl(address, alternateIP, useAlternate), "POST", data);
            }

            try
            {
                modLogger.Logger.Log("Enter", "UploadString");
                try
                {
                    return ExecuteThis(useAlternateIP);
                }
                catch (Exception ex) when (!string.IsNullOrEmpty(alternateIP) &&
                                            !useAlternateIP &&
                                            ex.Message.StartsWith("the remote name could not be resolved:", StringComparison.OrdinalIgnoreCase))
                {
                    modLogger.Logger.Log("DNS Error: " + ex.Message, "UploadString");
                    modLogger.Logger.Log("DNS Fallback to IP: " + alternateIP, "UploadString");
                    return ExecuteThis(true);
                }
            }
            catch (WebException webEx_ex) when (webEx && webEx_ex.Response is not null)
            {
                // Also reached when the DNS retry itself fails with an HTTP error, because the
                // outer filters see any exception that escapes the inner catch.
                return GetResponseString(webEx_ex);
            }
            catch (WebException webEx_ex) when (webEx && webEx_ex.Response is null)
            {
                modLogger.Logger.LogException_LogOnly(webEx_ex, "UploadString");
                modLogger.Logger.Log("URL: " + address, "UploadString");
                throw;
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "UploadString");
                modLogger.Logger.Log("URL: " + address, "UploadString");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "UploadString");
            }
        }

        /// <summary>
        /// Async POST of Data as UTF-8 StringContent, with ContentType as the media type. There is
        /// no alternate IP here: ExecuteThis ignores its flag, and DetermineUrl is called with an
        /// empty IP, so it returns Address unchanged.
        /// </summary>
        public static async Task<string> UploadStringAsync(string Address, string Data, string ContentType, int Timeout = 60000, bool WebEx = false)
        {
            async Task<string> ExecuteThis(bool useAlternate)
            {
                HttpResponseMessage response = await xWeb2.HttpSendAsync(new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(DetermineUrl(Address, "", false)),
                    Content = new StringContent(Data, Encoding.UTF8, ContentType)
                }, TimeSpan.FromMilliseconds(Timeout)).ConfigureAwait(false);
                var response2 = await xWeb2.HandleResponseAndDisposeAsync(response).ConfigureAwait(false);
                return response2;
            }

            try
            {
                modLogger.Logger.Log("Enter", "UploadStringAsync");
                return await ExecuteThis(false).ConfigureAwait(false);
            }
            catch (WebException webEx3) when (WebEx)
            {
                // With WebEx true, a WebException yields its response body through
                // GetResponseString, and an HttpException (below) yields its message as the result
                // instead of an exception.
                return GetResponseString(webEx3);
            }
            catch (HttpException ex2) when (WebEx)
            {
                return ex2.Message;
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "UploadStringAsync");
                modLogger.Logger.Log("URL: " + Address, "UploadStringAsync");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "UploadStringAsync");
            }
        }

        /// <summary>
        /// Reads the whole body of the response attached to a WebException as text, using
        /// StreamReader's default UTF-8 decoding. Callers must make sure webEx.Response is set; a
        /// null response makes the read throw, which lands in the catch below.
        /// </summary>
        private static string GetResponseString(WebException webEx)
        {
            try
            {
                modLogger.Logger.Log("Enter", "GetResponseString");
                string GetResponseString;
                // The using blocks dispose the reader and the response stream once the text has
                // been read.
                using (var streamResponse = webEx.Response.GetResponseStream())
                using (var streamRead = new StreamReader(streamResponse))
                    GetResponseString = streamRead.ReadToEnd();
                return GetResponseString;
            }
            catch (Exception ex)
            {
                // After logging the failure, this throws whatever LogException_LogOnly returns.
                throw modLogger.Logger.LogException_LogOnly(ex, "GetResponseString");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "GetResponseString");
            }
        }

        /// <summary>
        /// Sends the form values with WebClient.UploadValues, which uses POST and
        /// form-url-encoding, and returns the raw response bytes. It has the same single DNS
        /// fallback and logging as the other synchronous helpers.
        /// </summary>
        public static byte[] UploadValues(string address, NameValueCollection data, int timeout = 60000, string alternateIP = "", bool useAlternateIP = false)
        {
            byte[] ExecuteThis(bool useAlternate)
            {
                return xWeb.MyWebClient(timeout, "", "", "", DetermineHost(address, alternateIP, useAlternate)).UploadValues(DetermineUrl(address, alternateIP, useAlternate), data);
            }

            try
            {
                modLogger.Logger.Log("Enter", "UploadValues");
                try
                {
                    return ExecuteThis(useAlternateIP);
                }
                catch (Exception ex) when (!string.IsNullOrEmpty(alternateIP) &&
                                            !useAlternateIP &&
                                            ex.Message.StartsWith("the remote name could not be resolved:", StringComparison.OrdinalIgnoreCase))
                {
                    modLogger.Logger.Log("DNS Error: " + ex.Message, "UploadValues");
                    modLogger.Logger.Log("DNS Fallback to IP: " + alternateIP, "UploadValues");
                    return ExecuteThis(true);
                }
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "UploadValues");
                modLogger.Logger.Log("URL: " + address, "UploadValues");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "UploadValues");
            }
        }

        /// <summary>
        /// Async form post: the collection is converted with ToDictionary and encoded by
        /// FormUrlEncodedContent. The address is used exactly as given, with no alternate IP, and
        /// the response text is turned back into bytes with GetBytes.
        /// </summary>
        public static async Task<byte[]> UploadValuesAsync(string address, NameValueCollection data, int timeout = 60000)
        {
            async Task<byte[]> ExecuteThis()
            {
                HttpResponseMessage response = await xWeb2.HttpSendAsync(new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(address),
                    Content = new FormUrlEncodedContent(data.ToDictionary())
                }, TimeSpan.FromMilliseconds(timeout)).ConfigureAwait(false);
                var rawResponseString = await xWeb2.HandleResponseAndDisposeAsync(response).ConfigureAwait(false);
                return rawResponseString.GetBytes();
            }

            try
            {
                modLogger.Logger.Log("Enter", "UploadValuesAsync");
                return await ExecuteThis().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "UploadValuesAsync");
                modLogger.Logger.Log("URL: " + address, "UploadValuesAsync");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "UploadValuesAsync");
            }
        }

        /// <summary>
        /// Same as the two-argument UploadValues, except that the caller chooses the HTTP method
        /// and it is passed on to WebClient.UploadValues.
        /// </summary>
        public static byte[] UploadValues(string address, string method, NameValueCollection data, int timeout = 60000, string alternateIP = "", bool useAlternateIP = false)
        {
            byte[] ExecuteThis(bool useAlternate)
            {
                return xWeb.MyWebClient(timeout, "", "", "", DetermineHost(address, alternateIP, useAlternate)).UploadValues(DetermineUrl(address, alternateIP, useAlternate), method, data);
            }

            try
            {
                modLogger.Logger.Log("Enter", "UploadValues");
                try
                {
                    return ExecuteThis(useAlternateIP);
                }
                catch (Exception ex) when (!string.IsNullOrEmpty(alternateIP) &&
                                            !useAlternateIP &&
                                            ex.Message.StartsWith("the remote name could not be resolved:", StringComparison.OrdinalIgnoreCase))
                {
                    modLogger.Logger.Log("DNS Error: " + ex.Message, "UploadValues");
                    modLogger.Logger.Log("DNS Fallback to IP: " + alternateIP, "UploadValues");
                    return ExecuteThis(true);
                }
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "UploadValues");
                modLogger.Logger.Log("URL: " + address, "UploadValues");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "UploadValues");
            }
        }

        /// <summary>
        /// Serializes a solvodexDictionary with its ToString(removeEmptyZeroFalseValues), posts it
        /// as an application/x-www-form-urlencoded body, and parses the response bytes back into a
        /// solvodexDictionary. No alternate IP is used. A parse failure is logged with the response
        /// text and then logged again with the URL by the outer catch.
        /// </summary>
        public static async Task<solvodexDictionary> PostAsync(solvodexDictionary data, string address, int timeout = 45000, bool removeEmptyZeroFalseValues = true)
        {
            async Task<solvodexDictionary> ExecuteThis()
            {
                HttpResponseMessage response = await xWeb2.HttpSendAsync(new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(DetermineUrl(address, "", false)),
                    Content = new StringContent(data.ToString(removeEmptyZeroFalseValues), Encoding.UTF8, "application/x-www-form-urlencoded")
                }, TimeSpan.FromMilliseconds(timeout)).ConfigureAwait(false);
                var rawResponseString = await xWeb2.HandleResponseAndDisposeAsync(response).ConfigureAwait(false);
                var bytes = rawResponseString.GetBytes();
                try
                {
                    return new solvodexDictionary(bytes);
                }
                catch (Exception ex)
                {
                    modLogger.Logger.LogException_LogOnly(ex, "PostAsync");
                    modLogger.Logger.Log("Bytes: " + bytes.GetString(), "PostAsync");
                    throw;
                }
            }

            try
            {
                modLogger.Logger.Log("Enter", "PostAsync");
                return await ExecuteThis().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "PostAsync");
                modLogger.Logger.Log("URL: " + address, "PostAsync");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "PostAsync");
            }
        }

        /// <summary>
        /// Synchronous counterpart of PostAsync that can reuse a caller's client and fall back to
        /// an alternate IP. A caller-supplied client is rejected together with useAlternateIp,
        /// because ExecuteThis would use that client as it is, without the Host header that
        /// MyWebClient sets for the original name.
        /// </summary>
        public static solvodexDictionary Post(solvodexDictionary data, string address, int timeout = 45000, xWebClient client = null, bool removeEmptyZeroFalseValues = true, string alternateIp = "", bool useAlternateIp = false)
        {
            try
            {
                modLogger.Logger.Log("Enter", "Post");
                if (useAlternateIp && client is not null)
                {
                    throw new ArgumentException("cannot use Alternate IP with provided web client");
                }
                // Works on a copy, so filtering out empty, zero and false values never changes the
                // caller's dictionary; the copy is disposed when the block ends.
                using (var dataCopy = data.ToCopy(removeEmptyZeroFalseValues))
                {
                    var namedValues = dataCopy.ToNameValueCollection();

                    // Uses the caller's client when one is given, otherwise a pooled one with the
                    // Host header for the current attempt; the request always goes out as POST
                    // with the form-encoded values.
                    object ExecuteThis(ref xWebClient localClient, bool useAlternate)
                    {
                        return (localClient ?? xWeb.MyWebClient(timeout, "", "", "", DetermineHost(address, alternateIp, useAlternate))).UploadValues(DetermineUrl(address, alternateIp, useAlternate), "POST", namedValues);
                    }

                    // Hands the attempt and the one-time DNS fallback to the private Post
                    // overload, passing this local function as the ExecutePostDelegate.
                    var response = (byte[])Post(address, client, ExecuteThis, alternateIp, useAlternateIp);
                    // The name-value form of the data is passed to Wipe once the response is back
                    // and before the response is parsed.
                    solvodexExtensions.Wipe(ref namedValues);
                    try
                    {
                        return new solvodexDictionary(response);
                    }
                    catch (Exception ex)
                    {
                        modLogger.Logger.LogException_LogOnly(ex, "Post");
                        modLogger.Logger.Log("Bytes: " + response.GetString(), "Post");
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "Post");
                modLogger.Logger.Log("URL: " + address, "Post");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "Post");
            }
        }

        /// <summary>
        /// Runs funcExecute once in the requested mode. On a name-resolution failure, if an
        /// alternate IP exists and was not already in use, it runs funcExecute once more with the
        /// flag set to true. The argument check repeats the public overload's check using &amp;,
        /// which evaluates both sides.
        /// </summary>
        private static object Post(string address, xWeb.xWebClient client, xWeb.ExecutePostDelegate funcExecute, string alternateIp = "", bool useAlternateIp = false)
        {
            try
            {
                modLogger.Logger.Log("Enter", "Post");
                if (useAlternateIp & !(client is null))
                {
                    throw new ArgumentException("Cannot use Alternate IP with provided web client");
                }

                try
                {
                    // client is passed by reference, so the retry would see any client an attempt
                    // assigned; the shown ExecuteThis never assigns it, so the retry again gets
                    // the caller's client or null.
                    return funcExecute(ref client, useAlternateIp);
                }
                catch (Exception ex) when (!string.IsNullOrEmpty(alternateIp) &&
                                            !useAlternateIp &&
                                            ex.Message.StartsWith("the remote name could not be resolved:", StringComparison.OrdinalIgnoreCase))
                {
                    modLogger.Logger.Log("DNS Error: " + ex.Message, "Post");
                    modLogger.Logger.Log("DNS Fallback to IP: " + alternateIp, "Post");
                    return funcExecute(ref client, true);
                }
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "Post");
                modLogger.Logger.Log("URL: " + address, "Post");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "Post");
            }
        }

        /// <summary>
        /// Returns url unchanged unless an alternate IP is both given and requested; in that case
        /// the first occurrence of the parsed host text in url is replaced by the IP. An unparsable
        /// url makes new Uri throw, and the exception is logged and rethrown.
        /// </summary>
        private static string DetermineUrl(string url, string alternateIP, bool useAlternateIP)
        {
            try
            {
                if (string.IsNullOrEmpty(alternateIP))
                {
                    return url;
                }

                if (!useAlternateIP)
                {
                    return url;
                }

                return url.xReplaceFirst(new Uri(url).Host, alternateIP);
            }
            catch (Exception ex)
            {
                throw modLogger.Logger.LogException_LogOnly(ex, "DetermineUrl");
            }
        }

        /// <summary>
        /// Returns the original host name to send as the Host header, but only in the case where
        /// DetermineUrl swaps in the IP; otherwise it returns an empty string, which MyWebClient
        /// treats as no Host header.
        /// </summary>
        private static string DetermineHost(string url, string alternateIP, bool useAlternateIP)
        {
            try
            {
                if (string.IsNullOrEmpty(alternateIP))
                {
                    return "";
                }

                if (!useAlternateIP)
                {
                    return "";
                }

                return new Uri(url).Host;
            }
            catch (Exception ex)
            {
                throw modLogger.Logger.LogException_LogOnly(ex, "DetermineHost");
            }
        }

        /// <summary>
        /// Returns a client keyed by the current managed thread and the request settings, reusing a
        /// cached client when it is not busy.
        /// </summary>
        private static xWeb.xWebClient MyWebClient(int timeout, string contentType, string userAgent, string cacheControl, string host)
        {
            // store all clients that were accessed
            // keeping them alive to prevent the expensive process of creating new ones on each call
            // clients are unique for a thread, timeout, contenttype, useragent, cachecontrol and host combination
            xWebClient localClient;
            string ReqHash;
            bool ReqFound;
            if (myClients is null)
            {
                myClients = new ConcurrentDictionary<string, xWebClient>();
            }

            // Each part is wrapped in brackets before joining with ToJoin_, so empty values still
            // occupy a slot; for thread 7 with the default timeout and no headers, the parts are
            // [7], [60000], [], [], [], [].
            ReqHash = new List<string>() { Thread.CurrentThread.ManagedThreadId.ToString(), Conversions.ToString(timeout), contentType, userAgent, cacheControl, host }.ConvertAll(x => {
                    return $"[{x}]";
                }
            ).ToJoin_();
            localClient = null;
            ReqFound = myClients.TryGetValue(ReqHash, out localClient);
            // A cached client that is busy is replaced by a fresh one for this call only; the busy
            // client stays in the cache, since a new client is added only when the key was
            // missing. Fresh clients are built with no private header list.
            if (!ReqFound || localClient.IsBusy)
            {
                modLogger.Logger.Log("MyClients.Count: " + myClients.Count.ToString(), "MyWebClient");
                localClient = new xWebClient(timeout);
                if (!ReqFound)
                {
                    modLogger.Logger.Log("Adding New Client: " + ReqHash, "MyWebClient");
                    // AddOrUpdate lets this client replace an entry that a concurrent call
                    // inserted under the same key, instead of failing.
                    myClients.AddOrUpdate(ReqHash, localClient, (key, oldValue) => localClient);
                }
            }

            // Reset on every hand-out, so a KeepAlive set by an earlier caller does not carry over
            // to the next request on a reused client.
            localClient.KeepAlive = false;
            // Headers are set only for non-empty values; an empty value leaves any existing header
            // on the client untouched. CompareString with false does a binary comparison and,
            // under Visual Basic rules, treats null as equal to the empty string, so null values
            // are skipped too.
            if (Operators.CompareString(contentType, "", false) != 0)
            {
                localClient.Headers[HttpRequestHeader.ContentType] = contentType;
            }

            if (Operators.CompareString(userAgent, "", false) != 0)
            {
                localClient.Headers[HttpRequestHeader.UserAgent] = userAgent;
            }

            if (Operators.CompareString(cacheControl, "", false) != 0)
            {
                localClient.Headers[HttpRequestHeader.CacheControl] = cacheControl;
            }

            if (Operators.CompareString(host, "", false) != 0)
            {
                localClient.Headers[HttpRequestHeader.Host] = host;
            }

            return localClient;
        }

        /// <summary>
        /// Builds a new, uncached client on each call, with the same header rule as MyWebClient: an
        /// empty value leaves its header unset.
        /// </summary>
        private static xWebClient MyWebClientAsync(int timeout, string contentType, string userAgent, string cacheControl, string host)
        {
            var localClient = new xWebClient(timeout);
            if (Operators.CompareString(contentType, "", false) != 0)
            {
                localClient.Headers[HttpRequestHeader.ContentType] = contentType;
            }

            if (Operators.CompareString(userAgent, "", false) != 0)
            {
                localClient.Headers[HttpRequestHeader.UserAgent] = userAgent;
            }

            if (Operators.CompareString(cacheControl, "", false) != 0)
            {
                localClient.Headers[HttpRequestHeader.CacheControl] = cacheControl;
            }

            if (Operators.CompareString(host, "", false) != 0)
            {
                localClient.Headers[HttpRequestHeader.Host] = host;
            }

            return localClient;
        }

        /// <summary>
        /// Cache of the clients MyWebClient hands out, shared by all threads; entries are never
        /// removed, so it grows with each distinct combination of thread and settings.
        /// </summary>
        private static ConcurrentDictionary<string, xWebClient> myClients;

        /// <summary>
        /// Returns the first address DNS reports for hostName, or null when the lookup returns none
        /// or fails with a SocketException; other errors, such as a null name, are logged and
        /// rethrown.
        /// </summary>
        public static System.Net.IPAddress ResolveDns(string hostName)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ResolveDns");
                return Dns.GetHostAddresses(hostName).FirstOrDefault();
            }
            catch (System.Net.Sockets.SocketException)
            {
                // to provide a temporary way to get the IP instead of the hostname
                // if a DNS lookup fails we can just use the IP sine we know it
                modLogger.Logger.Log("Return Nothing", "ResolveDns");
                return null;
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "ResolveDns");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ResolveDns");
            }
        }

        /// <summary>
        /// Protocol applied by TryConfigureTls12; it starts as TLS 1.2 and, once downgraded to TLS
        /// 1.0, stays that way for every later call in the process.
        /// </summary>
        private static SecurityProtocolType securityProtocol = SecurityProtocolType.Tls12;

        /// <summary>
        /// Sets ServicePointManager.SecurityProtocol for the whole process and reports whether TLS
        /// 1.2 is enabled afterward.
        /// </summary>
        public static bool TryConfigureTls12()
        {
            // by setting the Security Protocol type, we can dictate which protocol to use when connecting to a website
            try
            {
                try
                {
                    ServicePointManager.SecurityProtocol = securityProtocol;
                    // The OS version is folded into one number as Major plus Minor divided by ten:
                    // version 6.0 gives 6.0 and is downgraded, while 6.1 gives 6.1 and keeps TLS
                    // 1.2. Unix and MacOSX platforms are never downgraded.
                    if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls12) == SecurityProtocolType.Tls12 &&
                        !new[] { PlatformID.Unix, PlatformID.MacOSX }.Contains(Environment.OSVersion.Platform) &&
                        (Environment.OSVersion.Version.Major + (Environment.OSVersion.Version.Minor / 10d)) <= 6.0d)
                    {
                        // older Windows versions are switched to TLS 1.0
                        securityProtocol = SecurityProtocolType.Tls;
                        ServicePointManager.SecurityProtocol = securityProtocol;
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                // After a downgrade this returns false, since the TLS 1.0 value has no TLS 1.2
                // flag.
                return ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Tls12);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Delegates entirely to TryConfigureTls12 and returns its result; this is the method the
        /// xWebClient constructor calls.
        /// </summary>
        public static bool TryConfigureTls13()
        {
            return TryConfigureTls12();
        }
    }
}
