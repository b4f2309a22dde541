/*
 * Process-wide logging settings held in static fields, so every reader sees the latest value set
 * anywhere. SetOptions replaces the description, the action and the generic-method set together,
 * while UserId and Username are set on their own. Until they are set, the references are null and
 * UserId is 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace xCore
{
    public class LoggerOptions
    {
        static string _DefaultLogActionDescription;
        static Action<string, string, decimal, StackTrace, int> _DefaultLogAction;
        /// <summary>
        /// When built by SetOptions, lookups ignore case. A set assigned directly through the
        /// property keeps whatever comparer it was created with.
        /// </summary>
        static HashSet<string> _GenericMethods;
        static int _UserId;
        static string _Username;

        public static string DefaultLogActionDescription
        {
            get { return _DefaultLogActionDescription; }
            set { _DefaultLogActionDescription = value; }
        }

        public static Action<string, string, decimal, StackTrace, int> DefaultLogAction
        {
            get { return _DefaultLogAction; }
            set { _DefaultLogAction = value; }
        }

        public static HashSet<string> GenericMethods
        {
            get { return _GenericMethods; }
            set { _GenericMethods = value; }
        }

        public static int UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }

        public static string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }

        /// <summary>
        /// A null genericMethods array makes the HashSet constructor throw ArgumentNullException
        /// after the first two options have already been assigned. Names that differ only in case
        /// collapse to one entry.
        /// </summary>
        public static void SetOptions(string defaultLogActionDescription, Action<string, string, decimal, StackTrace, int> defaultLogAction, string[] genericMethods)
        {
            LoggerOptions.DefaultLogActionDescription = defaultLogActionDescription;
            LoggerOptions.DefaultLogAction = defaultLogAction;
            LoggerOptions.GenericMethods = new HashSet<string>(genericMethods, StringComparer.OrdinalIgnoreCase) ;
        }
    }
}
