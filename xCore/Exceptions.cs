/*
 * Defines the application's exception types and a few static helpers that work on any exception.
 * The helpers decide whether an exception's message may be shown: only an exception whose runtime
 * type implements IExceptionMetadata and reports IsExposable keeps its own Message, and every
 * other one becomes a fixed generic text. solvodexException carries extra text meant for the log.
 * When it wraps an inner exception whose type name matches its own, it also folds that exception's
 * log text into its own. Most other classes are thin Exception subclasses whose constructors only
 * pass a message to the base, sometimes a fixed default one, and sometimes an inner exception.
 */
using System.Reflection;
using xCore;
using System;
using System.Net.Http.Json;
using SkiaSharp;
using Microsoft.VisualBasic;
using static xCore.solvodexCore;
using xCore;

namespace xCore
{
    [Microsoft.VisualBasic.CompilerServices.StandardModule()]
    public static class Exceptions
    {
        /// <summary>
        /// Resolved once when the class is initialised, so each check reuses the same Type object.
        /// </summary>
        static readonly Type IExceptionMetadataType = typeof(IExceptionMetadata);

        // This is the only way to reliably check this throughout the various versions of this library.
        // See https://stackoverflow.com/a/2742595.
        public static bool IsIExceptionMetadata(Exception ex)
        {
            // True when the runtime type of ex implements IExceptionMetadata, either directly or
            // through a base class. A null ex throws NullReferenceException at GetType.
            return IExceptionMetadataType.IsAssignableFrom(ex.GetType());
        }

        public static IExceptionMetadata TryCastToIExceptionMetadata(Exception ex)
        {
            // The as operator yields null instead of throwing when ex does not implement the
            // interface, or when ex is null.
            return ex as IExceptionMetadata;
        }

        public static string ExposableMessageOrSomethingWentWrong(Exception ex)
        {
            // A null ex, an exception without the interface, and one with IsExposable false all
            // collapse to false here through ?. and ??. As a result, ex.Message is reached only
            // for an exposable exception.
            if (!(TryCastToIExceptionMetadata(ex)?.IsExposable ?? false))
            {
                return "Something went wrong.";
            }

            return ex.Message;
        }
    }

    public class solvodexException : Exception, IExceptionMetadata
    {
        /// <summary>
        /// Log-only text, kept apart from Message, which comes solely from the base constructor.
        /// </summary>
        private string _AdditionalTextToLog;
        private bool _IsInfoLogLevel;
        private bool _IsExposable;

        // Identify what to log (info, debug, etc.)
        public bool IsInfoLogLevel { get => _IsInfoLogLevel; }

        // Motivation: This can be desirable when extra data should be included in the log context.
        public string AdditionalTextToLog { get => _AdditionalTextToLog; }


        /// <summary>Exceptions with exposable messages can bubble to the client. Those without will show "Something went wrong" publicly.</summary>
        public bool IsExposable { get => _IsExposable; }

        public solvodexException(string message, string additionalTextToLog = "") : base(message)
        {
            _AdditionalTextToLog = additionalTextToLog;
        }

        /// <summary>
        /// Reuses the inner exception's Message as its own. innerException must not be null,
        /// because its Message is read before any base constructor runs.
        /// </summary>
        public solvodexException(Exception innerException, string setAdditionalTextToLog = "") :
            this(innerException.Message, innerException, setAdditionalTextToLog)
        {
        }

        public solvodexException(string message, Exception innerException, string setAdditionalTextToLog = "") :
            base(message, innerException)
        {
            // Compares the full type name of the inner exception with that of this instance's
            // runtime type, ignoring case. Only on a match is the inner exception cast to
            // solvodexException so that its AdditionalTextToLog can be read. A null innerException
            // throws NullReferenceException here.
            if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(innerException.GetType().ToString(), GetType().ToString(), true) == 0)
            {
                // The supplied setAdditionalTextToLog is combined with the inner exception's log
                // text, which is carried over.
                _AdditionalTextToLog = IIfNotNull("", setAdditionalTextToLog, " ") + ((solvodexException)innerException).AdditionalTextToLog;
            }
            else
            {
                // When the inner type differs, only the supplied text is kept. The inner exception
                // still travels as InnerException.
                _AdditionalTextToLog = setAdditionalTextToLog;
            }
        }
    }

    public class solvodexExceptionTypeNotSupported : Exception
    {
        /// <summary>
        /// A const, so its text is copied into any code that compiles against it.
        /// </summary>
        public const string msgErrTypeNotSupported = "Type not supported.";

        public solvodexExceptionTypeNotSupported() : base(msgErrTypeNotSupported) { }

        public solvodexExceptionTypeNotSupported(string message) : base(message) { }
    }

    public class MissingRequiredValueException : Exception
    {
        public MissingRequiredValueException() : base("Missing Required Value") { }

        public MissingRequiredValueException(string message) : base(message) { }

        public MissingRequiredValueException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Throws only for a null reference, so empty strings, zero and other default values pass.
        /// </summary>
        public static void ThrowIfNull(object value, string message)
        {
            if (value == null)
            {
                throw new MissingRequiredValueException(message);
            }
        }

    }

    public class RecordNotFoundException : Exception
    {
        public RecordNotFoundException() : base("Record Not Found") { }

        public RecordNotFoundException(string message) : base(message) { }
    }

    public class InvalidValueException : Exception
    {
        public InvalidValueException() : base("Invalid Value") { }

        public InvalidValueException(string message) : base(message) { }

        public InvalidValueException(string message, Exception innerException) : base(message, innerException) { }
    }

    public sealed class RequestNotAllowedException : Exception
    {
        public static Type CachedType
        {
            get
            {
                return _CachedType;
            }
        }

        /// <summary>
        /// GetCurrentMethod runs inside the type initializer here, so DeclaringType resolves to
        /// RequestNotAllowedException itself. CachedType is therefore set once and never changes.
        /// </summary>
        private static Type _CachedType = MethodBase.GetCurrentMethod().DeclaringType;

        public RequestNotAllowedException() : base("Request Not Allowed") { }

        public RequestNotAllowedException(string message) : base(message) { }

        public RequestNotAllowedException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ItemLockedException : Exception
    {
        public ItemLockedException(string message) : base(message) { }
    }

    public class RequestThrottledException : Exception
    {
        public RequestThrottledException() : base("Request Throttled") { }

        public RequestThrottledException(string message) : base(message) { }
    }

    public class ResponseException : Exception
    {
        public ResponseException() { }

        public ResponseException(string message) : base(message) { }
    }

    public class UserCanceledException : Exception
    {
        public UserCanceledException() { }

        public UserCanceledException(string message) : base(message) { }
    }

    public class CancelationException : Exception
    {
        public CancelationException() { }

        public CancelationException(string message) : base(message) { }
    }

    public class DecryptionException : Exception
    {
        public DecryptionException() { }

        public DecryptionException(string message) : base(message) { }

        public DecryptionException(string message, Exception innerException) : base(message, innerException) { }
    }

    // This exception doesn't publish to Slack when logged.
    public class solvodexExceptionNoSlack : Exception
    {
        public solvodexExceptionNoSlack(string message) : base(message) { }
    }

    public class solvodexExceptionRowVersionInvalid : solvodexException
    {
        /// <summary>
        /// Passes straight to the message-and-log-text base constructor, so no inner exception is
        /// attached and no log text is merged.
        /// </summary>
        public solvodexExceptionRowVersionInvalid(string message, string setAdditionalTextToLog = "") : base(message, setAdditionalTextToLog) { }
    }

    public class AccountSetupException : Exception
    {
        public AccountSetupException() : base("Account Setup Error") { }

        public AccountSetupException(string message) : base(message) { }
    }

    public class AccountUpdaterException : Exception
    {
        public AccountUpdaterException(string message) : base(message) { }
    }

    public class FailedSaveException : Exception
    {
        public FailedSaveException() : base("Save Failed") { }

        public FailedSaveException(string message) : base(message) { }
    }

    public class FailedOperationException : Exception
    {
        public FailedOperationException() : base("Operation Failed") { }

        public FailedOperationException(string message) : base(message) { }
    }

    // Used to identify unsupported commands.
    public class CommandNotSupportedException : Exception
    {
        public CommandNotSupportedException() : base("Command Not Supported") { }

        public CommandNotSupportedException(string message) : base(message) { }

        /// <summary>
        /// The message is the enum value's ToString text followed by the fixed suffix, so a member
        /// named X gives "X is not supported".
        /// </summary>
        public CommandNotSupportedException(xGateway.EnumCommandType command) : base($"{command} is not supported") { }
    }

    public class InvalidApplicationException : Exception
    {
        public InvalidApplicationException(string message) : base(message)
        {
        }
    }


    public class InvalidJsonException : Exception
    {
        public InvalidJsonException(string message) : base(message) { }
    }
}
