/*
 * One log entry as posted, in JSON, to the logger server.
 */
namespace MireDex.LoggerServer.NLogIntegration;

public class LogRequestModel
{
    public string Message { get; set; }
    public string ExceptionJson { get; set; }
    public LogType Type { get; set; }
    public string AppName { get; set; }
}
