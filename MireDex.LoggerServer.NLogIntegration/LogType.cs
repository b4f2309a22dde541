/*
 * The severity in each entry; the target fills it by casting NLog's level ordinal.
 */
namespace MireDex.LoggerServer.NLogIntegration;

public enum LogType
{
    Info,
    Warning,
    Debug,
    Trace,
    Error,
    Fatal
}
