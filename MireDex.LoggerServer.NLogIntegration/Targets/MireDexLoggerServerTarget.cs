/*
 * An NLog target that posts log events to an HTTP logger server as a JSON array. Single writes and
 * buffered batches both go through SendBatch. SendBatch maps the events to LogRequestModel,
 * serializing exceptions with ExceptionConverter and attaching the app name. It posts them with
 * the client key in the configured header, then completes each event's continuation, passing the
 * exception if sending threw. Settings are stored as NLog layouts but read back only as plain
 * text.
 */
using NLog;
using NLog.Common;
using NLog.Layouts;

using NLog.Targets;

using System.Net.Http.Headers;
using System.Text;

using NLog.Config;
using Newtonsoft.Json;
using System.Net.Http;
using MireDex.LoggerServer.NLogIntegration.Converters;
using Exception = System.Exception;
using System.Linq;

namespace MireDex.LoggerServer.NLogIntegration.Targets;

public interface IMireDexLoggerServerTarget
{
    string Url { get; set; }
    string ClientKey { get; set; }
    string HeaderName { get; set; }
}

/// <summary>
/// Registered under this name so NLog configuration can refer to the target by
/// "MireDexLoggerServer".
/// </summary>
[Target("MireDexLoggerServer")]
public class MireDexLoggerServerTarget : TargetWithLayout, IMireDexLoggerServerTarget
{
    private Layout _clientKey;
    private Layout _headerName;

    /// <summary>
    /// The endpoint used when Url is never assigned.
    /// </summary>
    private Layout _url = "http://localhost:9200/Logger/logInDB";
    private Layout _internalLogFile;
    private Layout _appName;

    public MireDexLoggerServerTarget()
    {
        Name = "MireDexLoggerServer";
    }

    [RequiredParameter]
    public string Url
    {
        // Returns null if the stored layout is not a SimpleLayout. A string assignment converts
        // implicitly to one.
        get => (_url as SimpleLayout)?.Text;
        // A null value is stored as an empty layout, not as null.
        set => _url = value ?? string.Empty;
    }

    [RequiredParameter]
    public string ClientKey
    {
        get => (_clientKey as SimpleLayout)?.Text;
        set => _clientKey = value ?? string.Empty;
    }

    [RequiredParameter]
    public string HeaderName
    {
        get => (_headerName as SimpleLayout)?.Text;
        set => _headerName = value ?? string.Empty;
    }

    public string InternalLogFile
    {
        get => (_internalLogFile as SimpleLayout)?.Text;
        set
        {
            _internalLogFile = value ?? string.Empty;
            // Setting a path also redirects NLog's process-wide internal log, which is where
            // SendBatch reports failures.
            if (value != null)
                InternalLogger.LogFile = value;
        }
    }

    public string AppName
    {
        get => (_appName as SimpleLayout)?.Text;
        set => _appName = value ?? string.Empty;
    }

    protected override void Write(AsyncLogEventInfo logEvent)
    {
        SendBatch(new[] { logEvent });
    }

    //for buffered calls every FlushTimeout
    protected override void Write(
        IList<AsyncLogEventInfo> logEvents)
    {
        SendBatch(logEvents);
    }

    /// <summary>
    /// Because the method is async void, Write returns before the post finishes. Completion is
    /// signalled only through each event's Continuation, so exceptions must be caught here: no
    /// caller could observe them.
    /// </summary>
    private async void SendBatch(ICollection<AsyncLogEventInfo> logEvents)
    {
        try
        {
            var mapped = Map(logEvents.Select(x => x.LogEvent));

            // A new client is created for each batch. HeaderName and ClientKey are read at send
            // time, so changes to them apply to later batches.
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Add(HeaderName, ClientKey);
                
                httpClient.DefaultRequestHeaders.Accept
                    .Add(new MediaTypeWithQualityHeaderValue("application/json"));

                var content = new StringContent(JsonConvert.SerializeObject(mapped),
                    Encoding.UTF8, "application/json");
                
                var response = await httpClient.PostAsync(Url, content);
                // A non-success status is only logged internally, and the events are still
                // completed with no error below.
                if ( !response.IsSuccessStatusCode )
                    InternalLogger.Error( $"LoggerServer: Failed to send log messages. Status={response.StatusCode} Uri={Url}");
            }
            foreach (var ev in logEvents)
                ev.Continuation(null);
        }
        catch (Exception ex)
        {
            InternalLogger.Error(ex, "LoggerServer: Error while sending log messages");
            // Every event in the batch receives the same exception, so none is left pending.
            foreach (var ev in logEvents)
                ev.Continuation(ex);
        }
    }

    /// <summary>
    /// ToList runs the mapping at once, so a serialization failure is thrown inside SendBatch's try
    /// block.
    /// </summary>
    private IEnumerable<LogRequestModel> Map(IEnumerable<LogEventInfo> logEvents)
    {
        var settings = new JsonSerializerSettings
        {
            Converters = new JsonConverter[] { new ExceptionConverter() },
        };
        return logEvents.Select(ev =>
        {
            var isExceptionNull = ev.Exception is null;
            // For example, NLog's Error level has ordinal 4, which casts to LogType.Error.
            return new LogRequestModel
            {
                ExceptionJson = isExceptionNull ? null : JsonConvert.SerializeObject(ev.Exception, settings),
                Message = ev.Message,
                Type = (LogType)ev.Level.Ordinal,
                AppName = AppName,
            };
        }).ToList();
    }
}
