/*
 * Reads three appSettings values and builds a log file path under the user's local application
 * data folder. The parameters are not read.
 */
namespace OMS.Utils.Helpers
{
    using System;
    using System.Configuration;
    using NLog;

    public class InitLoggerHelper
    {
        #region Public methods

        public static void InitTargetForLoggerServer(
            string serverHeaderName,
            int flushTimeout = 100,
            LogLevel? minLogLevel = null)
        {
            string loggerKey = ConfigurationManager.AppSettings["LoggerClientKey"];
            string url = ConfigurationManager.AppSettings["LoggerUrl"];
            string appName = ConfigurationManager.AppSettings["AppName"];

            // AppName "X" gives …\AppData\Local\X\Logs\InternalLogs.log. A missing setting
            // concatenates as empty and leaves a doubled backslash in the path.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                          + @"\" + appName + @"\Logs\InternalLogs.log";
        }

        #endregion
    }
}
