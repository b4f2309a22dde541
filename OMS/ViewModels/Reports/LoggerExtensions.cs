using System;

namespace OMS.ViewModels.Reports;

public static class LoggerExtensions
{
    /// <summary>
    /// Writes the failure to the log at error level.
    /// </summary>
    public static void LogError(this NLog.Logger logger, Exception exception)
    {
        logger.Error(exception);
    }
}
