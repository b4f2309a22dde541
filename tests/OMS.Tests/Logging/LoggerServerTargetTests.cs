/*
 * Sends NLog events through the logger-server target to an HttpListener on the loopback interface
 * and reads what arrives. One test checks the request's method, client-key header and JSON batch.
 * The other answers with status 500 and watches NLog's internal log for the failure report. Each
 * test starts its own listener and log factory, so the two share no port or target.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using MireDex.LoggerServer.NLogIntegration.Extensions;
using Newtonsoft.Json.Linq;
using NLog;
using NLog.Common;
using NLog.Config;
using Xunit;

namespace OMS.Tests.Logging;

public class LoggerServerTargetTests
{
    /// <summary>
    /// Finds a free port by letting a TcpListener bind port 0, reading the port it was given and
    /// releasing it, so that HttpListener can take it. The returned URL appends the Logger/logInDB
    /// path to the listener's prefix.
    /// </summary>
    private static (HttpListener listener, string url) StartListener()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var prefix = $"http://127.0.0.1:{port}/";
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        return (listener, prefix + "Logger/logInDB");
    }

    /// <summary>
    /// The target is registered with the client key, the URL, the header name and a flushTimeout of
    /// 50. The tests still call Flush with a five-second limit so the batch goes out before they
    /// wait on the listener.
    /// </summary>
    private static LogFactory CreateFactory(string url) =>
        new LogFactory { Configuration = new LoggingConfiguration().RegistrationLoggerServerTarget("key-123", url, "X-Client-Key", flushTimeout: 50) };

    [Fact]
    public async Task LoggedEvents_ArePostedAsOneJsonBatchWithTheClientKeyHeader()
    {
        var (listener, url) = StartListener();
        using var _ = listener;
        using var factory = CreateFactory(url);
        var logger = factory.GetLogger("test");

        // The wait for a request starts before anything is logged, so a request the target sends
        // early is not missed.
        var received = listener.GetContextAsync();
        logger.Info("first");
        logger.Error(new InvalidOperationException("boom"), "second");
        factory.Flush(TimeSpan.FromSeconds(5));

        var context = await received.WaitAsync(TimeSpan.FromSeconds(10));
        var body = await new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEndAsync();
        // The request is answered with 200 and closed, so the target's send completes instead of
        // hanging.
        context.Response.StatusCode = 200;
        context.Response.Close();

        Assert.Equal("POST", context.Request.HttpMethod);
        Assert.Equal("key-123", context.Request.Headers["X-Client-Key"]);
        var batch = JArray.Parse(body);
        Assert.Equal(new[] { "first", "second" }, batch.Select(x => (string)x["Message"]));
        Assert.Null((string)batch[0]["ExceptionJson"]);
        Assert.Equal("boom", (string)JObject.Parse((string)batch[1]["ExceptionJson"])["Message"]);
        Assert.Equal(4, (int)batch[1]["Type"]); // LogType.Error
    }

    [Fact]
    public async Task AnErrorAnswer_IsReportedToNLogsInternalLog()
    {
        var (listener, url) = StartListener();
        using var _ = listener;
        using var factory = CreateFactory(url);
        var internalLog = new StringWriter();
        // The internal logger is process-wide state, so the finally block resets its writer to
        // null and its level to Off.
        InternalLogger.LogWriter = internalLog;
        InternalLogger.LogLevel = NLog.LogLevel.Error;
        try
        {
            var received = listener.GetContextAsync();
            factory.GetLogger("test").Info("lost");
            factory.Flush(TimeSpan.FromSeconds(5));

            var context = await received.WaitAsync(TimeSpan.FromSeconds(10));
            // A 500 answer makes the target write its failure, with the status name
            // InternalServerError, to the internal log.
            context.Response.StatusCode = 500;
            context.Response.Close();

            // The target sends without being awaited, so the report arrives a little later.
            for (var i = 0; i < 100 && !internalLog.ToString().Contains("Failed to send"); i++)
                await Task.Delay(50);
            Assert.Contains("Failed to send log messages. Status=InternalServerError", internalLog.ToString());
        }
        finally
        {
            InternalLogger.LogWriter = null;
            InternalLogger.LogLevel = NLog.LogLevel.Off;
        }
    }
}
