/*
 * Sealed exception that reports itself through IExceptionMetadata as info-level and exposable,
 * both set true by its only constructor. CachedType returns the class's own Type, read once by the
 * static field initializer through reflection.
 */
using System;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

namespace xCore
{
    public sealed class Exception_Info : Exception, IExceptionMetadata
    {
        string _AdditionalTextToLog;
        bool _IsInfoLogLevel;
        bool _IsExposable;

        static Type _CachedType = MethodBase.GetCurrentMethod().DeclaringType;

        public static Type CachedType => _CachedType;

        public string AdditionalTextToLog => _AdditionalTextToLog;

        public bool IsInfoLogLevel => _IsInfoLogLevel;
        public bool IsExposable => _IsExposable;

        public Exception_Info(string message) : base(message)
        {
            _IsInfoLogLevel = true;
            _IsExposable = true;
        }
    }
}
