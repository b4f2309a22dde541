/*
 * Holds shared Slack hook settings as static members that the rest of the program assigns and
 * reads. Public fields give unchecked access. The long-SQL hook is reached through a getter and
 * setter pair, and the IMAP and firehose hooks through properties whose getters log when nothing
 * has been assigned. Every member stays null until something sets it.
 */
namespace xCore.Slack
{
    public static class Slack
    {
        /// <summary>
        /// These public fields have no unset check, so reading one before assignment quietly yields
        /// null.
        /// </summary>
        public static xSlack.SlackHook DefaultHook;
        public static xSlack.SlackEntity DefaultEntity;
        public static xSlack.SlackHook OpsHook;
        public static xSlack.SlackHook OpsMonitorHook;
        public static xSlack.SlackHook BCHook;
        public static xSlack.SlackHook ObtavexEnginesHook;
        private static xSlack.SlackHook DefaultLongSQL;

        /// <summary>
        /// Returns null when unset either way; passing false skips the log line for callers that
        /// treat a missing hook as normal.
        /// </summary>
        public static xSlack.SlackHook GetDefaultLongSql(bool alertIfNothing)
        {
            if (DefaultLongSQL == null)
            {
                if (alertIfNothing)
                {
                    modLogger.Logger.Log("Default Long SQL Slack Hook Not Set", "GetDefaultLongSql");
                }
            }
            return DefaultLongSQL;
        }
        public static void SetDefaultLongSql(xSlack.SlackHook value)
        {
            DefaultLongSQL = value;
        }

        private static xSlack.SlackHook _DefaultImap;

        /// <summary>
        /// The getter logs on each read while unset, so code that reads it in a loop before
        /// configuration writes repeated log entries.
        /// </summary>
        public static xSlack.SlackHook DefaultImap
        {
            get
            {
                if (_DefaultImap == null)
                {
                    modLogger.Logger.Log("Default Imap Slack Hook Not Set", "DefaultImap");
                }
                return _DefaultImap;
            }
            set
            {
                _DefaultImap = value;
            }
        }

        private static xSlack.SlackHook _FirehoseHook;

        public static xSlack.SlackHook FirehoseHook
        {
            get
            {
                if (_FirehoseHook == null)
                {
                    modLogger.Logger.Log("Default Firehose Slack Hook Not Set", "FirehoseHook");
                }
                return _FirehoseHook;
            }
            set
            {
                _FirehoseHook = value;
            }
        }
    }
}
