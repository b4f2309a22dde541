/*
 * Sealed exception shaped like Exception_Info: its constructor sets IsInfoLogLevel and IsExposable
 * to true for IExceptionMetadata readers, and CachedType gives its own Type, captured at static
 * initialization.
 */
using System;
using System.Reflection;

namespace xCore
{
    public sealed class InfoException : Exception, IExceptionMetadata
    {
        string _AdditionalTextToLog;
        bool _IsInfoLogLevel;
        bool _IsExposable;

        static Type _CachedType = MethodBase.GetCurrentMethod().DeclaringType;

        public static Type CachedType => _CachedType;

        public string AdditionalTextToLog => _AdditionalTextToLog;

        public bool IsInfoLogLevel => _IsInfoLogLevel;
        public bool IsExposable => _IsExposable;

        public InfoException(string message) : base(message)
        {
            _IsInfoLogLevel = true;
            _IsExposable = true;
        }
    }
}
