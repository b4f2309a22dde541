/*
 * Writes one-line, timestamped, level-tagged log entries through NLog to a size-rotated file, or
 * to the console when running on Lambda, GitHub Actions or Fargate, and can also forward each
 * entry to an optional callback. Every public logging overload funnels into the static LogToFile,
 * which masks sensitive data, adds the thread id, caller name and optional username, then picks
 * the output for the host. Exception logging layers on top and may call a host-supplied handler or
 * message box. MethodContainer stores a delegate and up to four arguments so TryCatch and
 * BackgroundThread can run it with enter/exit logging, either inline or on a BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using NLog;
using NLog.Config;
using NLog.Targets;
using NLog.Targets.Wrappers;
using static xCore.solvodexExtensions;
using FileTarget = NLog.Targets.FileTarget;

namespace xCore
{
    /// <summary>
    /// The constructor must run before any logging, because it builds the NLog configuration and
    /// the MyLogger that LogToFile writes through.
    /// </summary>
    public class solvodexLogger
    {
        /// <summary>
        /// Named after the application product name; LogToFile only uses it on hosts that are not
        /// Lambda, GitHub Actions or Fargate.
        /// </summary>
        private Logger MyLogger;

        /// <summary>
        /// When set, LogToFile passes it the fully formatted, timestamped line on every host, after
        /// the main output.
        /// </summary>
        public Action<LogLevel, string> AdditionalLogger;
        public ExceptionHandlerDelegate ExceptionHandler;
        public CustomMsgBoxDelegate CustomMsgBox;
        /// <summary>
        /// Not set by the constructor; assign it afterwards to get a username column, otherwise
        /// LogToFile leaves that column out.
        /// </summary>
        public GetUsernameDelegate GetUsername;

        /// <summary>
        /// Stack frames with these names are passed over by GetKnownMethodName, which keeps walking
        /// outward until it reaches a frame outside this set; matching ignores case.
        /// </summary>
        private static readonly HashSet<string> wrappers = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "MoveNext", "Start", "ExecutionContextCallback" };

        public delegate void ExceptionHandlerDelegate(Exception ex);

        public delegate void CustomMsgBoxDelegate(string message);

        public delegate string GetUsernameDelegate();

        public delegate void DatabaseLoggerDelegate(object db, LogLevel logLevel, System.Reflection.Assembly assembly, string methodName, string stackTrace, solvodexDictionary additionalDetails);

        /// <summary>
        /// Only the file name is required; the three callbacks may be null, and each code path
        /// checks for null before calling one.
        /// </summary>
        public solvodexLogger(string fileName, Action<LogLevel, string> setAdditionalLogger = null, ExceptionHandlerDelegate setExceptionHandler = null, CustomMsgBoxDelegate setMsgBox = null)
        {
            xWeb.TryConfigureTls13();

            this.AdditionalLogger = setAdditionalLogger;
            this.ExceptionHandler = setExceptionHandler;
            this.CustomMsgBox = setMsgBox;

            // The layout is the bare message because LogToFile already builds the timestamp,
            // level, thread and caller into the text. The file is archived once it passes
            // 5,000,000 bytes, and at most 100 archives are kept.
            var target = new FileTarget
            {
                FileName = fileName,
                Layout = "${message}",
                ArchiveAboveSize = 5000000,
                MaxArchiveFiles = 100,
                ConcurrentWrites = true,
                KeepFileOpen = false,
                Encoding = Encoding.UTF8,
                LineEnding = LineEndingMode.CRLF  // Windows-style line endings for log readability
            };

            // Wrap FileTarget with AsyncTargetWrapper for non-blocking logging
            var asyncTarget = new AsyncTargetWrapper
            {
                WrappedTarget = target,
                QueueLimit = 5000,  // Buffer up to 5000 log messages
                OverflowAction = AsyncTargetWrapperOverflowAction.Discard  // Drop oldest messages if queue full (never block app)
            };

            // This sets the process-wide NLog configuration, so building a second instance with a
            // different file name sends every NLog logger in the process to the new target.
            SimpleConfigurator.ConfigureForTargetLogging(asyncTarget);

            this.MyLogger = NLog.LogManager.GetLogger(solvodexCore.ApplicationProductName());

            // The session header goes through LogToFile directly, so it is written on every
            // machine, including those whose name contains "-BTCH-".
            LogToFile(this, $"Session Begin | Version: {solvodexCore.ApplicationVersion()} | xCore Version: {xCoreBuild.xCoreVersionFull.ToString()} | Release: {xCoreBuild.xCoreRelease} | Computer Name: {solvodexCore.ComputerName()} | User Name: {solvodexCore.Username()} | .NET Framework: net8.0 | Platform: AnyCPU | OS Version: {Environment.OSVersion.VersionString} | Architecture: {solvodexCore.ProcessArchitecture()} | Commit: {xCoreBuild.xCoreCommit}", LogLevel.Info, solvodexCore.get_MethodName(".ctor"));
        }

        /// <summary>
        /// Turns the dictionary into "Key: Value" pairs in enumeration order. IIfNotNull looks at
        /// the text built so far to decide whether a ", " separator comes before the next pair. An
        /// empty dictionary produces an empty string.
        /// </summary>
        private string MessageKVPsToString(solvodexDictionary messageDictionary)
        {
            string message = "";
            foreach (KeyValuePair<string, string> item in messageDictionary)
                message = solvodexCore.IIfNotNull("", message, ", ") + item.Key + ": " + item.Value;
            return message;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void Log(solvodexDictionary messageKvps, [CallerMemberName] string caller = "")
        {
            // Dictionary overloads skip the "-BTCH-" machine check that the string overloads
            // apply.
            Log(messageKvps, LogLevel.Info, caller);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void Log(solvodexDictionary messageKVPs, LogLevel logLevel, [CallerMemberName] string caller = "")
        {
            LogToFile(this, MessageKVPsToString(messageKVPs), logLevel, caller);
        }



        /// <summary>
        /// frameIndex counts from this method's caller: 1 gives the caller of the method that
        /// called this one. Wrapper frames are walked outward, then reversed, so a stack of
        /// MoveNext, Start, Save yields "Save:Start:MoveNext". Any failure while walking the stack
        /// gives "Unknown Method".
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static string GetKnownMethodName(int frameIndex)
        {
            string methodName;
            try
            {
                System.Collections.Generic.List<string> chain;
                string current;
                chain = new List<string>();
                // Skip known wrappers (subroutine tail). Keep going until a frame that isn't in our wrapper set.
                do
                {
                    // The +1 skips this method's own frame, and chain.Count moves one frame
                    // further out for each wrapper already collected.
                    current = new System.Diagnostics.StackFrame(frameIndex + 1 + chain.Count, needFileInfo: false).GetMethod()?.Name; // guard null if frame invalid
                    chain.Add(current);
                }
                while (!current.NotIn(wrappers));
                // A single entry means the first frame was not a wrapper, so its bare name is used
                // and nothing is joined.
                if (chain.Count == 1)
                    methodName = chain[0];
                else
                {
                    //unwind the chain order
                    chain.Reverse();
                    methodName = chain.ToJoin(":");
                }
            }
            catch (Exception ex)
            {
                methodName = "Unknown Method";
            }
            return methodName;
        }

        /// <summary>
        /// Unlike Log(string), this writes even on machines whose name contains "-BTCH-", so
        /// batch-upload messages still reach the log there.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public void LogBatchUpload(string message, [CallerMemberName] string caller = "")
        {
            LogToFile(this, message, LogLevel.Info, caller);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void Log(string message, [CallerMemberName] string caller = "")
        {
            // On a machine whose name contains "-BTCH-" the message is dropped without notice.
            // This also mutes the MsgBox fallback, LogIgnoredException and the TryCatch enter/exit
            // lines, all of which route through here.
            if (!solvodexCore.ComputerName().Contains("-BTCH-", StringComparison.OrdinalIgnoreCase))  //if not on BTCH server
                LogToFile(this, message, LogLevel.Info, caller);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void Log(string message, LogLevel logLevel, [CallerMemberName] string caller = "")
        {
            if (!solvodexCore.ComputerName().Contains("-BTCH-", StringComparison.OrdinalIgnoreCase))  //if not on BTCH server
                LogToFile(this, message, logLevel, caller);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void LogCaller(string message)
        {
            // Index 2 skips this method and its caller, so the entry is tagged with the method
            // that called the method that called LogCaller.
            LogToFile(this, message, LogLevel.Info, solvodexLogger.GetKnownMethodName(2));
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void LogIfNotNull(string prefix, string message, string suffix = "", [CallerMemberName] string caller = "")
        {
            // Null or empty messages produce no entry, so the prefix and suffix are never logged
            // by themselves.
            if (!message.IsNullOrEmpty())
                LogToFile(this, prefix + message + suffix, LogLevel.Info, caller);
        }

        /// <summary>
        /// Builds "LEVEL\t[threadId]\tcaller\t\tusername\t\tmessage". For example, an Info message
        /// from Save on thread 7 with no username becomes "INFO\t[7]\tSave\t\tmessage", with the
        /// timestamp added in front afterwards.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private static void LogToFile(solvodexLogger logger, string message, LogLevel logLevel, string callingMethod)
        {
            // Build username prefix
            string usernamePrefix = "";
            if (logger.GetUsername is not null)
            {
                // The username and its two trailing tabs appear only when the delegate returns a
                // non-empty value, so lines without one have one fewer column.
                usernamePrefix = solvodexCore.IIfNotNull("", logger.GetUsername(), "\t\t");
            }
            
            // Add thread ID and username for readability
            string fullMessage = (logLevel.ToString().ToUpperInvariant() + "\t" + "[" + System.Threading.Thread.CurrentThread.ManagedThreadId + "]" + "\t" + callingMethod + "\t" + "\t" + usernamePrefix + solvodexCore.MaskSensitiveData(message, true)).xReplace("\r\n", " ");

            if (solvodexCore.IsLambdaInstance)
            {
                // On Lambda the console copy is written before the timestamp is added, so only the
                // file-bound and callback text carries one, and nothing is sent to NLog.
                Console.WriteLine(fullMessage);
                fullMessage = solvodexCore.NowLambda().ToString("yyyy-MM-dd HH:mm:ss.ffff") + "\t" + fullMessage;
            }
            else if (solvodexCore.IsGithubActions || solvodexCore.IsFargateInstance)
            {
                // GitHub Actions and Fargate print the timestamped line to the console and also
                // skip the NLog file.
                fullMessage = solvodexCore.NowLambda().ToString("yyyy-MM-dd HH:mm:ss.ffff") + "\t" + fullMessage;
                Console.WriteLine(fullMessage);
            }
            else
            {
                // Uses local time with four fractional-second digits, unlike the NowLambda clock
                // used on the cloud hosts.
                fullMessage = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffff") + "\t" + fullMessage;

                logger.MyLogger.Log(global::xCore.modLogger.ToNLogLevel(logLevel), fullMessage);
            }

            if (logger.AdditionalLogger is not null)
                logger.AdditionalLogger(logLevel, fullMessage);
        }

        /// <summary>
        /// The log gets the full exception info, but the message box shows only the message of the
        /// exception returned by NonAggregateInnerException.
        /// </summary>
        public void LogException_MsgBox(Exception ex, [CallerMemberName] string caller = "")
        {
            this.LogException("", ex, caller);
            this.MsgBox(NonAggregateInnerException(ex).Message);
        }

        /// <summary>
        /// Logs only the message at Error level, with no exception details, and never calls
        /// ExceptionHandler. It uses the string overload, so it is silent on "-BTCH-" machines.
        /// </summary>
        public void LogIgnoredException(Exception ex, string ignoreReason = "", [CallerMemberName] string caller = "")
        {
            if (ignoreReason.IsNullOrEmpty())
                Log($"{ex.Message} [Ignored]", LogLevel.Error, caller);
            else
                Log($"{ex.Message} [Ignored - {ignoreReason}]", LogLevel.Error, caller);
        }

        public Exception LogException_LogOnly(Exception ex, [CallerMemberName] string caller = "")
        {
            return this.LogException("", ex, caller);
        }

        public Exception LogException(Exception ex, [CallerMemberName] string caller = "")
        {
            return this.LogException("", ex, caller);
        }

        /// <summary>
        /// Returns the exception it was given, so a caller can log it and rethrow it in one
        /// expression.
        /// </summary>
        public Exception LogException(string message, Exception ex, [CallerMemberName] string caller = "")
        {
            // Set caller to actual caller, not this method. 
            if (caller.IsNullOrEmpty())
            {
                // An empty caller, for example one passed explicitly, is filled from the stack:
                // index 1 names the method that called LogException.
                caller = GetKnownMethodName(1);
            }

            // Log at info level only if exception indicates info level
            if (Exceptions.TryCastToIExceptionMetadata(ex)?.IsInfoLogLevel == true)
            {
                // Exceptions whose metadata marks them as info-level log just their message at
                // Info and return early, so ExceptionHandler is not called for them.
                LogToFile(this, ex.Message, LogLevel.Info, caller);
                return ex;
            }

            var messageKVPs = new solvodexDictionary();
            
            if (!string.IsNullOrEmpty(message))
                messageKVPs.Add("Error Message", message);
            
            if (ex is not null)
                messageKVPs.Add("Exception Info", solvodexCore.GetExceptionInfo(ex));

            // Error entries use the dictionary overload, so they are written even on "-BTCH-"
            // machines.
            Log(messageKVPs, LogLevel.Error, caller);

            if (ex is not null && ExceptionHandler is not null)
                this.ExceptionHandler(ex);

            return ex;
        }

        public void Shutdown()
        {
            // Because writes are queued by the async wrapper, calling this before the process
            // exits flushes and closes the targets so pending lines are not lost.
            NLog.LogManager.Shutdown();
        }

        public void MsgBox(string message)
        {
            // With no custom box registered, the message goes to the console and is logged with
            // "MsgBox" as the caller name.
            if (CustomMsgBox is null)
            {
                Console.WriteLine(message);
                Log("MsgBox: " + message, "MsgBox");
            }
            else
                CustomMsgBox(message);
        }

        /// <summary>
        /// Returns an empty string on success or the exception's message on failure. The exception
        /// is logged and never rethrown.
        /// </summary>
        public string TryCatch(Action method, bool showCustomMsgBoxOnError = false)
        {
            return new MethodContainer(method).InvokeTryCatch(this, showCustomMsgBoxOnError);
        }

        public string TryCatch(Action<object> method, object T, bool showCustomMsgBoxOnError = false)
        {
            return new MethodContainer(method, T).InvokeTryCatch(this, showCustomMsgBoxOnError);
        }

        public string TryCatch(Action<object, object> method, object T1, object T2, bool showCustomMsgBoxOnError = false)
        {
            return new MethodContainer(method, T1, T2).InvokeTryCatch(this, showCustomMsgBoxOnError);
        }

        public string TryCatch(Action<object, object, object> method, object T1, object T2, object T3, bool showCustomMsgBoxOnError = false)
        {
            return new MethodContainer(method, T1, T2, T3).InvokeTryCatch(this, showCustomMsgBoxOnError);
        }

        public string TryCatch(Action<object, object, object, object> method, object T1, object T2, object T3, object T4, bool showCustomMsgBoxOnError = false)
        {
            return new MethodContainer(method, T1, T2, T3, T4).InvokeTryCatch(this, showCustomMsgBoxOnError);
        }

        /// <summary>
        /// Returns once the worker has started. Exceptions from the work are caught and logged by
        /// InvokeTryCatch on the worker thread, so the completion handler does not receive them as
        /// errors.
        /// </summary>
        public void BackgroundThread(Action method, System.ComponentModel.RunWorkerCompletedEventHandler WorkCompletedHandler = null)
        {
            new MethodContainer(method).InvokeBackgroundThread(this, WorkCompletedHandler);
        }

        public void BackgroundThread(Action<object> method, object T, System.ComponentModel.RunWorkerCompletedEventHandler WorkCompletedHandler = null)
        {
            new MethodContainer(method, T).InvokeBackgroundThread(this, WorkCompletedHandler);
        }

        public void BackgroundThread(Action<object, object> method, object T1, object T2, System.ComponentModel.RunWorkerCompletedEventHandler WorkCompletedHandler = null)
        {
            new MethodContainer(method, T1, T2).InvokeBackgroundThread(this, WorkCompletedHandler);
        }

        public void BackgroundThread(Action<object, object, object> method, object T1, object T2, object T3, System.ComponentModel.RunWorkerCompletedEventHandler WorkCompletedHandler = null)
        {
            new MethodContainer(method, T1, T2, T3).InvokeBackgroundThread(this, WorkCompletedHandler);
        }

        public void BackgroundThreadAsync(Func<Task> methodAsync)
        {
            // Fire-and-forget: the task is not returned, so callers cannot await it. A failure is
            // logged under the delegate's method name.
            Task.Run(async () =>
            {
                try
                {
                    await methodAsync().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    LogException(ex, methodAsync.Method.Name);
                }
            });
        }

        public void BackgroundThreadAsync(Func<object, Task> methodAsync, object T1)
        {
            Task.Run(async () =>
            {
                try
                {
                    await methodAsync(T1).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    LogException(ex, methodAsync.Method.Name);
                }
            });
        }

        public void BackgroundThread(Action<object, object, object, object> method, object T1, object T2, object T3, object T4, System.ComponentModel.RunWorkerCompletedEventHandler WorkCompletedHandler = null)
        {
            new MethodContainer(method, T1, T2, T3, T4).InvokeBackgroundThread(this, WorkCompletedHandler);
        }
    }

    /// <summary>
    /// Each constructor fills exactly one delegate field together with that many arguments. The
    /// parameterless constructor fills none, which makes MethodInfo throw until a field is
    /// assigned.
    /// </summary>
    public class MethodContainer
    {
        public Action Method;
        public Action<object> MethodT1;
        public Action<object, object> MethodT2;
        public Action<object, object, object> MethodT3;
        public Action<object, object, object, object> MethodT4;

        public object T1;
        public object T2;
        public object T3;
        public object T4;

        public MethodContainer()
        {
        }

        public MethodContainer(Action method)
        {
            Method = method;
        }

        public MethodContainer(Action<object> method, object setT)
        {
            MethodT1 = method;
            T1 = setT;
        }

        public MethodContainer(Action<object, object> method, object setT1, object setT2)
        {
            MethodT2 = method;
            T1 = setT1;
            T2 = setT2;
        }

        public MethodContainer(Action<object, object, object> method, object setT1, object setT2, object setT3)
        {
            MethodT3 = method;
            T1 = setT1;
            T2 = setT2;
            T3 = setT3;
        }

        public MethodContainer(Action<object, object, object, object> method, object setT1, object setT2, object setT3, object setT4)
        {
            MethodT4 = method;
            T1 = setT1;
            T2 = setT2;
            T3 = setT3;
            T4 = setT4;
        }

        /// <summary>
        /// Checks Method first, then MethodT1 through MethodT4, so if more than one field is
        /// assigned the earliest in that order wins. The same order is used by InvokeTryCatch.
        /// </summary>
        public System.Reflection.MethodInfo MethodInfo
        {
            get
            {
                System.Reflection.MethodInfo GetMethodInfo;
                if (Method is not null)
                    GetMethodInfo = Method.Method;
                else if (MethodT1 is not null)
                    GetMethodInfo = MethodT1.Method;
                else if (MethodT2 is not null)
                    GetMethodInfo = MethodT2.Method;
                else if (MethodT3 is not null)
                    GetMethodInfo = MethodT3.Method;
                else if (MethodT4 is not null)
                    GetMethodInfo = MethodT4.Method;
                else
                    throw new Exception("Method not found");

                return GetMethodInfo;
            }
        }

        public string InvokeTryCatch(solvodexLogger logger, bool showCustomMsgBoxOnError = false)
        {
            try
            {
                // Enter and Exit lines are logged with "InvokeTryCatch" as the caller, and the
                // wrapped method's name is placed in the message text.
                logger.Log("Enter_" + MethodInfo.Name, "InvokeTryCatch");

                if (Method is not null)
                {
                    Method();
                    return "";
                }
                else if (MethodT1 is not null)
                {
                    MethodT1(T1);
                    return "";
                }
                else if (MethodT2 is not null)
                {
                    MethodT2(T1, T2);
                    return "";
                }
                else if (MethodT3 is not null)
                {
                    MethodT3(T1, T2, T3);
                    return "";
                }
                else if (MethodT4 is not null)
                {
                    MethodT4(T1, T2, T3, T4);
                    return "";
                }
                else
                    throw new Exception("Method not found");
            }
            catch (Exception ex)
            {
                logger.LogException(ex, MethodInfo.Name);
                // The message box shows the outer exception's message, which is also the string
                // returned.
                if (showCustomMsgBoxOnError)
                    logger.MsgBox(ex.Message);
                return ex.Message;
            }
            finally
            {
                // Runs whether the call succeeded or failed, so each Enter line is paired with an
                // Exit line.
                logger.Log("Exit_" + MethodInfo.Name, "InvokeTryCatch");
            }
        }

        public void InvokeBackgroundThread(solvodexLogger logger, System.ComponentModel.RunWorkerCompletedEventHandler WorkCompletedMethod = null)
        {
            try
            {
                // These Enter and Exit lines mark only the worker being scheduled. The work itself
                // logs its own pair from DoWork on the worker thread.
                logger.Log("Enter_" + MethodInfo.Name, "InvokeBackgroundThread");
                var bw = new System.ComponentModel.BackgroundWorker();
                bw.DoWork += DoWork;
                if (WorkCompletedMethod is not null)
                    bw.RunWorkerCompleted += WorkCompletedMethod;
                // The logger is passed as the worker argument, and DoWork casts it back to run the
                // delegate.
                bw.RunWorkerAsync(logger);
            }
            catch (Exception ex)
            {
                logger.LogException(ex, MethodInfo.Name);
            }
            finally
            {
                logger.Log("Exit_" + MethodInfo.Name, "InvokeBackgroundThread");
            }
        }

        private void DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs without the message-box option, so errors in background work are only logged.
            InvokeTryCatch((solvodexLogger)e.Argument);
        }
    }
}
