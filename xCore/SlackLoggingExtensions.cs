/*
 * Buffers timestamped log lines in one shared static queue and posts them to a Slack hook as a
 * single message once the queue reaches a caller-given size. The plain log methods use a threshold
 * of 100. Every exception method uses 1, which flushes the whole backlog together with the error
 * at once. Nothing is queued or sent while solvodexCore.IsGithubActions is true.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;

namespace xCore
{
    public sealed class SlackLoggingExtensions
    {
        private static ConcurrentQueue<string> _mp;

        public static void SendLogs(xSlack.SlackHook hook, int minimumToSend, string message)
        {
            if (!solvodexCore.IsGithubActions)
            {
                // CompareExchange installs the queue only if it is still null, so first callers
                // racing here end up sharing one instance.
                if (_mp == null)
                    Interlocked.CompareExchange(ref _mp, new ConcurrentQueue<string>(), null);

                _mp.Enqueue(string.Format("{0:T} - {1}", solvodexCore.NowLambda(), message));
                if (_mp.Count >= minimumToSend)
                {
                    var logMessages = new StringBuilder();
                    // Lines are removed before sending and are not put back, so they are gone even
                    // if the send does not go through.
                    while (_mp.TryDequeue(out string logMessage))
                    {
                        logMessages.AppendLine(logMessage);
                    }

                    // The subject pairs a fixed build string with the computer name.
                    string subject = string.Format("{0} - {1}", "2.88.2606.10129", solvodexCore.ComputerName());
                    xSlack.TrySendMessage(hook, subject, logMessages.ToString(), null);
                }
            }
        }

        public static void Log(xSlack.SlackHook hook, string message)
        {
            SendLogs(hook, 100, string.Format("{0}: {1}", solvodexCore.MethodName_Caller, message));
        }

        public static void LogIfNotNull(xSlack.SlackHook hook, string message, string message2)
        {
            // Only an empty message2 suppresses the entry; otherwise message2 is appended directly
            // after message with no separator.
            if (string.Compare(message2, "", ignoreCase: true) != 0)
            {
                SendLogs(hook, 100, string.Format("{0}: {1}{2}", solvodexCore.MethodName_Caller, message, message2));
            }
        }

        public static void LogCaller(xSlack.SlackHook hook, string message)
        {
            SendLogs(hook, 100, string.Format("{0}: {1}", solvodexLogger.GetKnownMethodName(2), message));
        }
        public static void LogException_MsgBox(xSlack.SlackHook hook, Exception ex)
        {
            SendLogs(hook, 1, string.Format("{0}: [Error] {1}", solvodexCore.MethodName_Caller, ex.Message));
        }

        public static Exception LogException_LogOnly(xSlack.SlackHook hook, Exception ex)
        {
            SendLogs(hook, 1, string.Format("{0}: [Error] {1}", solvodexCore.MethodName_Caller, ex.Message));
            // Returning ex lets the call be used inline, as in a throw expression.
            return ex;
        }

        public static Exception LogIgnoredException(xSlack.SlackHook hook, Exception ex)
        {
            SendLogs(hook, 1, string.Format("{0}: [Error] {1}", solvodexCore.MethodName_Caller, ex.Message));
            return ex;
        }
        public static Exception LogException(xSlack.SlackHook hook, Exception ex)
        {
            SendLogs(hook, 1, string.Format("{0}: [Error] {1}", solvodexCore.MethodName_Caller, ex.Message));
            return ex;
        }
    }
}
