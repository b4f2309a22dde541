/*
 * Wraps Flurl HTTP calls to one server for the client application. Every request URL is the
 * configured base URL, then the root segments stored by SetRootSegments, then the action. Each
 * request carries the security manager's token, hardware id and UTC hour offset. The typed
 * Get/Post helpers all go through RunRequest, which works in this order: clone the model, shift
 * its dates to UTC, send, classify the status, pick up a refreshed credential from the response
 * header, deserialize, and shift the dates back to local time. Offline mode short-circuits to
 * default or null, and failures become RequestException types while the lost-connection helper is
 * told the resulting connectivity state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;
using OMS.Core.Base;
using OMS.Core.Base.Helpers;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Storage;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Exceptions;

namespace OMS.Core.Base;

public class HttpApiClient
{
    /// <summary>
    /// Response header that ReadResponseToken scans after a successful call; its first value
    /// replaces the stored credentials.
    /// </summary>
    public const string AuthHeaderName = "X-Valrabex";
    public const string HardwareHeaderName = "HardwareId";
    public const string UtcHoursOffSetHeaderName = "UtcHoursOffSet";
    public const string ClientApplicationType = "Application-Type";
    private readonly string _baseUrl;
    private readonly SecurityManager _securityManager;
    private readonly LoggerFactory _logger;
    private readonly HttpErrorManager _httpErrorManager;
    /// <summary>
    /// Root path segments shared by every later request on this instance; each SetRootSegments call
    /// replaces them wholesale rather than appending.
    /// </summary>
    private object[] _segments;
    private readonly IOfflineManager _offlineManager;
    private readonly TimeZoneHelper _timeZoneHelper;
    private readonly ILostServerConnectionHelper _lostServerConnectionHelper;

    public HttpApiClient(IAppConfig appConfig, SecurityManager securityManager, LoggerFactory logger, HttpErrorManager httpErrorManager, IOfflineManager offlineManager, TimeZoneHelper timeZoneHelper,
        ILostServerConnectionHelper lostServerConnectionHelper)
    {
        _baseUrl = appConfig.BaseUrl;
        _securityManager = securityManager;
        _logger = logger;
        _httpErrorManager = httpErrorManager;
        _offlineManager = offlineManager;
        _timeZoneHelper = timeZoneHelper;
        _lostServerConnectionHelper = lostServerConnectionHelper;
    }

    public void SetRootSegments(params object[] segments)
    {
        // ToArray makes a new array, so later edits to the caller's params array cannot change
        // URLs built afterwards.
        _segments = segments.ToArray();
    }

    /// <summary>
    /// Sends no query string because hasModel is false, and unwraps the envelope's Model. It yields
    /// default when RunRequest returns null, such as when offline or after a cancelled call.
    /// </summary>
    public async Task<TResponse> Get<TResponse>(string action, bool ignoreResponseToken = false, CancellationToken cancellationToken = default)
    {
        var response = await RunRequest<object, ApiResponseModel<TResponse>>(action, null, false, RequestType.Get, ignoreResponseToken, cancellationToken);
        return response != null ? response.Model : default;
    }
    
    /// <summary>
    /// A null envelope (offline or cancelled) is replaced by an empty list, so callers can
    /// enumerate the result without a null check.
    /// </summary>
    public async Task<ListResponseModel<TResponse>> GetList<TResponse>(string action, bool ignoreResponseToken = false, CancellationToken cancellationToken = default)
    {
        var response = await RunRequest<object, ListResponseModel<TResponse>>(action, null, false, RequestType.Get, ignoreResponseToken, cancellationToken);
        return response ?? new ListResponseModel<TResponse>(new List<TResponse>());
    }

    /// <summary>
    /// The model's properties become query parameters after UTC conversion, and properties with
    /// null values are left out of the URL.
    /// </summary>
    public async Task<TResponse> Get<TModel, TResponse>(string action, TModel model, bool ignoreResponseToken = false, CancellationToken cancellationToken = default)
    {
        var response = await RunRequest<TModel, ApiResponseModel<TResponse>>(action, model, true, RequestType.Get, ignoreResponseToken, cancellationToken);
        return response != null ? response.Model : default;
    }
    
    public async Task<ListResponseModel<TResponse>> GetList<TModel, TResponse>(string action, TModel model, bool ignoreResponseToken = false, CancellationToken cancellationToken = default)
    {
        var response = await RunRequest<TModel, ListResponseModel<TResponse>>(action, model, true, RequestType.Get, ignoreResponseToken, cancellationToken);
        return response ?? new ListResponseModel<TResponse>(new List<TResponse>());
    }

    /// <summary>
    /// With no model, RunRequest posts an empty body through PostAsync(null) instead of a JSON
    /// body.
    /// </summary>
    public async Task<TResponse> Post<TResponse>(string action, bool ignoreResponseToken = false, CancellationToken cancellationToken = default)
    {
        var response = await RunRequest<object, ApiResponseModel<TResponse>>(action, null, false, RequestType.Post, ignoreResponseToken, cancellationToken);
        return response != null ? response.Model : default;
    }
    
    public async Task<ListResponseModel<TResponse>> PostList<TResponse>(string action, bool ignoreResponseToken = false, CancellationToken cancellationToken = default)
    {
        var response = await RunRequest<object, ListResponseModel<TResponse>>(action, null, false, RequestType.Post, ignoreResponseToken, cancellationToken);
        return response ?? new ListResponseModel<TResponse>(new List<TResponse>());
    }

    /// <summary>
    /// http post isteği atar
    /// </summary>
    public async Task<TResponse> Post<TModel, TResponse>(string action, TModel model, bool ignoreResponseToken = false, CancellationToken cancellationToken = default)
    {
        // RunRequest serializes a deep clone whose dates were shifted to UTC, so the caller's
        // model keeps its local times after the call.
        var response = await RunRequest<TModel, ApiResponseModel<TResponse>>(action, model, true, RequestType.Post, ignoreResponseToken, cancellationToken);
        return response != null ? response.Model : default;
    }
    
    public async Task<ListResponseModel<TResponse>> PostList<TModel, TResponse>(string action, TModel model, bool ignoreResponseToken = false, CancellationToken cancellationToken = default)
    {
        var response = await RunRequest<TModel, ListResponseModel<TResponse>>(action, model, true, RequestType.Post, ignoreResponseToken, cancellationToken);
        return response ?? new ListResponseModel<TResponse>(new List<TResponse>());
    }
    
    /// <summary>
    /// Returns the whole action envelope instead of unwrapping it, so the result is null when
    /// offline or after cancellation.
    /// </summary>
    public async Task<ApiActionResponseModel<TResult, TResultAction>> Post<TModel, TResult, TResultAction>(string action, TModel model, bool ignoreResponseToken = false, CancellationToken cancellationToken = default)
    {
        var response = await RunRequest<TModel, ApiActionResponseModel<TResult, TResultAction>>(action, model, true, RequestType.Post, ignoreResponseToken, cancellationToken);
        return response;
    } 

    /// <summary>
    /// Multipart post isteği atar.
    /// </summary>
    /// <param name="action">post actionu</param>
    /// <param name="model">model</param>
    /// <param name="jsonKey">modelin key i, backenddeki parametredeki ile aynı olmalı</param>
    /// <param name="file">dosya</param>
    public async Task<TResponse> PostMultipartAsync<TModel, TResponse>(string action, TModel model, string jsonKey, Stream file, bool ignoreResponseToken = false)
    {
        // Offline mode returns default without contacting the server or touching the file stream.
        if (_offlineManager.IsOffline)
            return default;

        try
        {
            var url = BuildUrl(action).AddHeaders(_securityManager.Token, _securityManager.HardwareId, _securityManager.UtcHourOffSet);
            // Rewinds the stream so the full file is uploaded even if an earlier read moved its
            // position; a non-seekable stream makes Seek throw NotSupportedException, which falls
            // into the generic catch.
            file.Seek(0, SeekOrigin.Begin);
            // The model is serialized as a JSON part under jsonKey, and the single file goes in a
            // part named "File" with file name "File".
            var request = url.PostMultipartAsync(content => content.AddJson(jsonKey, model).AddFile("File", file, "File"), HttpCompletionOption.ResponseContentRead);
            var result = await request;
            // The returned type is ignored on this path; status codes are mapped to exception
            // types in the FlurlHttpException catch below.
            CheckStatusCodes(result.ResponseMessage);
            // The credential is read before the body is deserialized, so a refreshed token is
            // stored even if ReceiveJson later throws.
            ReadResponseToken(result.ResponseMessage, ignoreResponseToken);
            await TraceResponse(result.ResponseMessage);
            // ReceiveJson awaits the same completed task and parses the body that
            // ResponseContentRead already buffered, so no second request is sent.
            var response = await request.ReceiveJson<ApiResponseModel<TResponse>>();
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.Connected);
            return response.Model;
        }
        catch (FlurlHttpTimeoutException ex)
        {
            _httpErrorManager.Show();
            _logger.Logger.Error(ex, "Request timed out.");
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.Undefined);
            throw new RequestException(RequestExceptionType.TimeoutException, ex);
        }
        catch (FlurlHttpException ex)
        {
            // Mapping the status also runs its side effects: a 401 logs the user out and a 500
            // shows the error manager. A missing response reports NoInternetConnection.
            var type = CheckStatusCodes(ex);
            _logger.Logger.Error(ex);
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.Connected);
            // BadRequest becomes a DomainException through CreateRequestException, and other types
            // become plain RequestException.
            throw CreateRequestException(type, ex);
        }
        catch (SocketException ex)
        {
            // Socket failures are not logged here; they only set NoInternetConnection and surface
            // as ConnectionFailed.
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.NoInternetConnection);
            throw new RequestException(RequestExceptionType.ConnectionFailed, ex);
        }
        catch (Exception ex)
        {
            // Any other failure, including deserialization errors, reports Connected. The bare
            // throw keeps the original exception and stack trace.
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.Connected);
            _logger.Logger.Error(ex);
            throw;
        }
    }

    /// <summary>
    /// Multi-file variant of the upload above, sending each file as its own multipart part keyed by
    /// file path.
    /// </summary>
    public async Task<TResponse> PostMultipartAsync<TModel, TResponse>(string action, TModel model, string jsonKey, IList<FileStreamModel> fileModels, bool ignoreResponseToken = false)
    {
        if (_offlineManager.IsOffline)
            return default;

        try
        {
            var url = BuildUrl(action).AddHeaders(_securityManager.Token, _securityManager.HardwareId, _securityManager.UtcHourOffSet);
            // Every stream is rewound, including entries later dropped as duplicates.
            foreach (var fileStreamModel in fileModels)
            {
                fileStreamModel.File.Seek(0, SeekOrigin.Begin);
            }

            var request = url.PostMultipartAsync(content =>
            {
                content.AddJson(jsonKey, model);
                // DistinctBy keeps the first entry for each FilePath. For example, entries with
                // paths a, a and b produce two file parts, a and b.
                foreach (var fileStreamModel in fileModels.DistinctBy(x => x.FileInfo.FilePath))
                {
                    // The part name is the file's FilePath and the transmitted file name is
                    // OriginalFileName, so the server receives the path as the form key.
                    content.AddFile(fileStreamModel.FileInfo.FilePath, fileStreamModel.File, fileStreamModel.FileInfo.OriginalFileName);
                }
            }, HttpCompletionOption.ResponseContentRead);
            var result = await request;
            CheckStatusCodes(result.ResponseMessage);
            ReadResponseToken(result.ResponseMessage, ignoreResponseToken);
            await TraceResponse(result.ResponseMessage);
            var response = await request.ReceiveJson<ApiResponseModel<TResponse>>();
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.Connected);
            return response.Model;
        }
        catch (FlurlHttpTimeoutException ex)
        {
            _httpErrorManager.Show();
            _logger.Logger.Error(ex, "Request timed out.");
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.Undefined);
            throw new RequestException(RequestExceptionType.TimeoutException, ex);
        }
        catch (FlurlHttpException ex)
        {
            var type = CheckStatusCodes(ex);
            _logger.Logger.Error(ex);
            throw CreateRequestException(type, ex);
        }
        catch (SocketException ex)
        {
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.NoInternetConnection);
            throw new RequestException(RequestExceptionType.ConnectionFailed, ex);
        }
        catch (Exception ex)
        {
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.Connected);
            _logger.Logger.Error(ex);
            throw;
        }
    }

    /// <summary>
    /// ResponseHeadersRead lets the call finish once headers arrive, and the body is then copied
    /// into memory. The caller gets a seekable stream at position 0 that no longer depends on the
    /// HTTP connection.
    /// </summary>
    public async Task<Stream> GetStream<TModel>(string action, TModel model, bool ignoreResponseToken = false)
    {
        if (_offlineManager.IsOffline)
            return null;

        try
        {
            // Model properties go into the query string with nulls skipped. Unlike RunRequest, the
            // model gets no clone or UTC conversion here.
            var response = await BuildUrl(action)
                .SetQueryParams(model, Flurl.NullValueHandling.Ignore)
                .AddHeaders(_securityManager.Token, _securityManager.HardwareId, _securityManager.UtcHourOffSet)
                .SendAsync(HttpMethod.Get, null, HttpCompletionOption.ResponseHeadersRead);

            CheckStatusCodes(response.ResponseMessage);
            ReadResponseToken(response.ResponseMessage, ignoreResponseToken);
            await TraceResponse(response.ResponseMessage);
            var stream = new MemoryStream();
            var source = await response.GetStreamAsync();
            // await using disposes only the network stream after the copy; the returned
            // MemoryStream belongs to the caller, who must dispose it.
            await using (source)
            {
                await source.CopyToAsync(stream);
                // Rewinding is needed because CopyToAsync leaves the memory stream's position at
                // its end, and readers would otherwise see no data.
                stream.Seek(0, SeekOrigin.Begin);
                return stream;
            }
        }
        catch (FlurlHttpTimeoutException ex)
        {
            // The stream methods report no connection state on a timeout; they only show the
            // error, log it and wrap it.
            _httpErrorManager.Show();
            _logger.Logger.Error(ex, "Request timed out.");
            throw new RequestException(RequestExceptionType.TimeoutException, ex);
        }
        catch (FlurlHttpException ex)
        {
            var type = CheckStatusCodes(ex);
            _logger.Logger.Error(ex);
            throw CreateRequestException(type, ex);
        }
        catch (SocketException ex)
        {
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.NoInternetConnection);
            throw new RequestException(RequestExceptionType.ConnectionFailed, ex);
        }
        catch (Exception ex)
        {
            _logger.Logger.Error(ex);
            throw;
        }
    }
    
    /// <summary>
    /// Posts a JSON body and returns the response content as a rewound in-memory stream; the body
    /// is fully buffered by ResponseContentRead before the copy.
    /// </summary>
    public async Task<Stream> PostStream<TModel>(string action, TModel model, bool ignoreResponseToken = false)
    {
        if (_offlineManager.IsOffline)
            return null;

        try
        {
            // A model whose runtime type is exactly object has no state to clone, so it is used as
            // is. Any other model, anonymous types included, is deep-cloned so the UTC shift does
            // not mutate the caller's instance.
            var modelCopy = model != null ? model.GetType() == typeof(object) ? model : model.DeepClone() : default;
            TryConvertObjectsTimeZone(modelCopy, true);
            var response = await BuildUrl(action)
                .AddHeaders(_securityManager.Token, _securityManager.HardwareId, _securityManager.UtcHourOffSet)
                .PostJsonAsync(modelCopy, HttpCompletionOption.ResponseContentRead);

            CheckStatusCodes(response.ResponseMessage);
            ReadResponseToken(response.ResponseMessage, ignoreResponseToken);
            await TraceResponse(response.ResponseMessage);
            var stream = new MemoryStream();
            var source = await response.GetStreamAsync();
            await using (source)
            {
                await source.CopyToAsync(stream);
                stream.Seek(0, SeekOrigin.Begin);
                return stream;
            }
        }
        catch (FlurlHttpTimeoutException ex)
        {
            _httpErrorManager.Show();
            _logger.Logger.Error(ex, "Request timed out.");
            throw new RequestException(RequestExceptionType.TimeoutException, ex);
        }
        catch (FlurlHttpException ex)
        {
            var type = CheckStatusCodes(ex);
            _logger.Logger.Error(ex);
            throw CreateRequestException(type, ex);
        }
        catch (SocketException ex)
        {
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.NoInternetConnection);
            throw new RequestException(RequestExceptionType.ConnectionFailed, ex);
        }
        catch (Exception ex)
        {
            _logger.Logger.Error(ex);
            throw;
        }
    }

    /// <summary>
    /// Model-less form of GetStream; the stream is returned after the using block, with the same
    /// rewound result.
    /// </summary>
    public async Task<Stream> GetStream(string action, bool ignoreResponseToken = false)
    {
        if (_offlineManager.IsOffline)
            return null;

        try
        {
            var response = await BuildUrl(action)
                .AddHeaders(_securityManager.Token, _securityManager.HardwareId, _securityManager.UtcHourOffSet)
                .SendAsync(HttpMethod.Get, null, HttpCompletionOption.ResponseHeadersRead);

            CheckStatusCodes(response.ResponseMessage);
            ReadResponseToken(response.ResponseMessage, ignoreResponseToken);
            await TraceResponse(response.ResponseMessage);
            var stream = new MemoryStream();
            var source = await response.GetStreamAsync();
            await using (source)
            {
                await source.CopyToAsync(stream);
                stream.Seek(0, SeekOrigin.Begin);
            }

            return stream;
        }
        catch (FlurlHttpTimeoutException ex)
        {
            _httpErrorManager.Show();
            _logger.Logger.Error(ex, "Request timed out.");
            throw new RequestException(RequestExceptionType.TimeoutException, ex);

        }
        catch (FlurlHttpException ex)
        {
            var type = CheckStatusCodes(ex);
            _logger.Logger.Error(ex);
            throw CreateRequestException(type, ex);
        }
        catch (SocketException ex)
        {
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.NoInternetConnection);
            throw new RequestException(RequestExceptionType.ConnectionFailed, ex);
        }
        catch (Exception ex)
        {
            _logger.Logger.Error(ex);
            throw;
        }
    }

    /// <summary>
    /// The single path for all typed Get/Post helpers. It returns the deserialized TResponseParent,
    /// or default when offline or cancelled. preventRetryApiCall limits the socket-error retry to
    /// one extra attempt.
    /// </summary>
    public async Task<TResponseParent> RunRequest<TModel, TResponseParent>(string action, TModel model, bool hasModel, RequestType requestType, bool ignoreResponseToken = false, CancellationToken cancellationToken = default, bool preventRetryApiCall = false)
    {
        if (_offlineManager.IsOffline)
            return default;

        try
        {
            var request = BuildUrl(action).AddHeaders(_securityManager.Token, _securityManager.HardwareId, _securityManager.UtcHourOffSet);
            // Anonymous-type models are sent uncloned, and every other non-null model is
            // deep-cloned. For example, a filter whose DateFrom is local time is converted on the
            // copy, so the caller's DateFrom is unchanged after the call.
            var requestModel = model != null ? model.GetType().CheckIfAnonymousType() ? model : model.DeepClone() : default;
            Task<IFlurlResponse> task = null;
            if (requestType == RequestType.Get)
            {
                if (hasModel)
                {
                    TryConvertObjectsTimeZone(requestModel, true);
                    // Null-valued properties are omitted from the query string instead of being
                    // sent as empty parameters.
                    request = request.SetQueryParams(requestModel, Flurl.NullValueHandling.Ignore);
                }

                task = request.GetAsync(HttpCompletionOption.ResponseContentRead, cancellationToken);
            }
            else if (requestType == RequestType.Post)
            {
                TryConvertObjectsTimeZone(requestModel, true);
                // Time zone conversion runs before choosing the body, and
                // TryConvertObjectsTimeZone returns immediately for a null model. Without a model,
                // an empty POST is sent.
                task = hasModel ? request.PostJsonAsync(requestModel, HttpCompletionOption.ResponseContentRead, cancellationToken) : request.PostAsync(null, HttpCompletionOption.ResponseContentRead, cancellationToken);
            }

            // Any RequestType other than Get or Post leaves task null and fails here before
            // anything is sent.
            if (task == null)
                throw new NullReferenceException("request type can not be null.");

            var result = await task;
            CheckStatusCodes(result.ResponseMessage);
            ReadResponseToken(result.ResponseMessage, ignoreResponseToken);
            await TraceResponse(result.ResponseMessage);
            // Deserializes the buffered body into the full envelope type the caller asked for.
            var response = await task.ReceiveJson<TResponseParent>();
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.Connected);
            // Dates in the response are shifted from UTC back to local time (toUtc false), after
            // the Connected status has been reported.
            TryConvertObjectsTimeZone(response, false);
            return response;
        }
        catch (FlurlHttpTimeoutException ex)
        {
            _httpErrorManager.Show();
            _logger.Logger.Error(ex, "Request timed out.");
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.Undefined);
            throw new RequestException(RequestExceptionType.TimeoutException, ex);
        }
        catch (FlurlHttpException ex)
        {
            // Timeouts were caught above, so a TaskCanceledException here comes from the caller's
            // token. It returns default with no logging and no connection-state change.
            if (ex.InnerException is TaskCanceledException)
                return default;

            var type = CheckStatusCodes(ex);
            _logger.Logger.Error(ex);
            // Bad requests read the response body so the thrown exception carries the server's
            // message and error map instead of only a type.
            if (type == RequestExceptionType.BadRequest)
                throw await BuildBadRequestException(ex);

            throw CreateRequestException(type, ex);
        }
        catch (SocketException ex)
        {
            _logger.Logger.Error(ex);
            // A socket failure is retried once when the helper allows it. The retry passes
            // preventRetryApiCall true, so a second SocketException skips this branch, reports
            // NoInternetConnection and throws ConnectionFailed.
            if (_lostServerConnectionHelper.RetryHttpCallOnSocketException && !preventRetryApiCall)
            {
                return await RunRequest<TModel, TResponseParent>(action, model, hasModel, requestType, ignoreResponseToken, cancellationToken, preventRetryApiCall: true);
            }

            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.NoInternetConnection);
            throw new RequestException(RequestExceptionType.ConnectionFailed, ex);
        }
        catch (Exception ex)
        {
            // Reaching this catch means the failure was not a transport error, so the state is set
            // to Connected before rethrowing.
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.Connected);
            _logger.Logger.Error(ex);
            throw;
        }
    }

    /// <summary>
    /// Joins base URL, root segments and action. With fullyEncode false, slashes in the action stay
    /// unencoded: base B, segments v1 and orders, and action detail/5 give B/v1/orders/detail/5.
    /// </summary>
    private Url BuildUrl(string action) => _baseUrl.AppendPathSegments(_segments).AppendPathSegment(action, false);

    private async Task TraceResponse(HttpResponseMessage response) { }

    /// <summary>
    /// Stores a new credential only after a success status and only when the caller did not ask to
    /// ignore it.
    /// </summary>
    private void ReadResponseToken(HttpResponseMessage response, bool ignoreResponseToken = false)
    {
        if (!response.IsSuccessStatusCode | ignoreResponseToken) return;

        // Takes the first value of the first header whose name matches exactly. A missing or empty
        // header leaves the current credentials untouched.
        var authorization = response.Headers.FirstOrDefault(x => x.Key == AuthHeaderName).Value?.FirstOrDefault();
        if (string.IsNullOrEmpty(authorization)) return;

        _securityManager.SetCredentials(authorization);
    }

    /// <summary>
    /// When the exception carries no response, the failure is treated as no connectivity and the
    /// lost-connection helper is told NoInternetConnection. Both branches below give the same
    /// result.
    /// </summary>
    /// <summary>
    /// A bad request is the server refusing the call under its rules, so it is raised as a
    /// DomainException; every other failure stays a plain RequestException.
    /// </summary>
    private static RequestException CreateRequestException(RequestExceptionType type, Exception ex)
    {
        return type == RequestExceptionType.BadRequest ? new DomainException(type, ex) : new RequestException(type, ex);
    }

    private RequestExceptionType CheckStatusCodes(FlurlHttpException ex)
    {
        // When a response exists, the status overload decides the type, so its logout and
        // error-display side effects apply to thrown errors too.
        var response = ex.Call.Response?.ResponseMessage;
        if (response != null)
            return CheckStatusCodes(response);

        if (ex.Call != null)
        {
            _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.NoInternetConnection);
            return RequestExceptionType.ConnectionFailed;
        }

        _lostServerConnectionHelper.ServerConnectionLost(InternetConnectionStatus.NoInternetConnection);

        return RequestExceptionType.ConnectionFailed;
    }

    /// <summary>
    /// Checks run in a fixed order: no response, 500, 401, 400. Any other code, such as 403 or 404,
    /// maps to None and later becomes a plain RequestException with that type.
    /// </summary>
    private RequestExceptionType CheckStatusCodes(HttpResponseMessage response)
    {
        if (response == null)
        {
            // A missing response shows the error manager and counts as a connection failure.
            _httpErrorManager.Show();
            return RequestExceptionType.ConnectionFailed;
        }

        if (response.StatusCode == HttpStatusCode.InternalServerError)
        {
            _httpErrorManager.Show();
            return RequestExceptionType.InternalServerError;
        }

        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            // A 401 logs the user out as a side effect of classification, whether it was reached
            // from a success path or a catch block.
            _securityManager.Logout();
            return RequestExceptionType.UnauthorizedException;
        }

        if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            return RequestExceptionType.BadRequest;
        }

        return RequestExceptionType.None;
    }

    /// <summary>
    /// Builds the BadRequest exception from the server's error envelope, whose shape is the
    /// non-generic ApiResponseModel.
    /// </summary>
    private async Task<RequestException> BuildBadRequestException(FlurlHttpException ex)
    {
        var error = await ReadResponseEnvelope(ex);

        // IsContractLockBlocked is true only when the error map contains the key
        // ContractLockBlocked. A null envelope gives a null message, null Errors and false.
        var userFriendly = new RequestException(RequestExceptionType.BadRequest, error?.Message, ex)
        {
            IsContractLockBlocked = error?.Errors?.ContainsKey("ContractLockBlocked") == true,
            Errors = error?.Errors,
        };
        return userFriendly;
    }

    private async Task<ApiResponseModel> ReadResponseEnvelope(FlurlHttpException ex)
    {
        // An empty body yields null, which BuildBadRequestException turns into an exception with
        // no message or errors.
        var body = await ex.GetResponseStringAsync();
        if (string.IsNullOrEmpty(body)) return null;

        try
        {
            return JsonConvert.DeserializeObject<ApiResponseModel>(body);
        }
        catch (JsonException)
        {
            // body is not the envelope shape
            return null;
        }
    }

    /// <summary>
    /// Shifts dates on a request model to UTC or on a response to local time. It also stamps
    /// filters with the current UTC hour offset before any date conversion.
    /// </summary>
    private void TryConvertObjectsTimeZone(object model, bool toUtc)
    {
        if (model == null)
            return;
        
        // Report filters are tested first, so a model matching both filter types gets the report
        // handling.
        if(model is BaseReportFilter reportFilter)
        {
            reportFilter.UtcHourOffSet = _securityManager.UtcHourOffSet;
            reportFilter.CalculateOffSet();
            // The adjustment time is computed only when both dates and both derived offsets are
            // present; otherwise any existing AdjustmentTime is left unchanged.
            if (reportFilter.DateFrom != null && reportFilter.UtcOffSetFrom != null && reportFilter.DateTo != null && reportFilter.UtcOffSetTo != null)
                reportFilter.AdjustmentTime = _timeZoneHelper.GetLightTimeAdjustmentDate(reportFilter.DateFrom.Value, reportFilter.UtcOffSetFrom.Value, reportFilter.DateTo.Value, reportFilter.UtcOffSetTo.Value);
        }
        else if (model is BaseFilter filter)
            filter.UtcHourOffSet = _securityManager.UtcHourOffSet;

        var type = model.GetType();
        // List envelopes are detected by their generic definition, and only the items in their
        // List property are converted, each one individually.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ListResponseModel<>))
        {
            if (model.GetType().GetProperty(nameof(ListResponseModel<object>.List))?.GetValue(model) is System.Collections.IEnumerable list)
                foreach (var item in list)
                    _timeZoneHelper.ConvertObjectTimeZone(item, toUtc);
            return;
        }

        // Any other enumerable model has each element converted, and the collection object itself
        // is not passed to the converter.
        if (model is System.Collections.IEnumerable enumerable)
        {
            foreach (var item in enumerable)
                _timeZoneHelper.ConvertObjectTimeZone(item, toUtc);
            return;
        }
        
        // A single object is handed to the time zone helper whole; any filter offset set above has
        // already been applied.
        _timeZoneHelper.ConvertObjectTimeZone(model, toUtc);
    }
}
