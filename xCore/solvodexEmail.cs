/*
 * Stores process-wide SMTP settings and copies the primary and failover server details into
 * xEmail.xEmail, and builds a short text footer locating where an exception was raised.
 * solvodexEmailSettings must run before other code reads these fields, and Email_SettingsSet
 * reports whether it was given a non-empty primary host. GetExceptionFooter reads the exception's
 * stack frame through solvodexCore and can turn CRLF line breaks into HTML breaks.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace xCore;

/// <summary>
/// Holds static mail settings shared by the whole process; the last call to solvodexEmailSettings
/// wins.
/// </summary>
public sealed class solvodexEmail
{
    /// <summary>
    /// A value type, so assigning it copies all five settings.
    /// </summary>
    public struct Email_Provider
    {
        public string Host;

        public string Port;

        public string UserName;

        public string Password;

        public bool EnableSsl;

        public Email_Provider(string setHost, string setPort, string setUserName, string setPassword)
        {
            // Zeroes every field first, so EnableSsl starts false; this constructor takes no SSL
            // argument, so callers set it afterwards.
            this = default(Email_Provider);
            Host = setHost;
            // solvodexCore.Nz is given "25" as the fallback port.
            Port = solvodexCore.Nz(setPort, "25");
            UserName = setUserName;
            Password = setPassword;
        }
    }

    public static string Email_Errors_To;

    public static string Email_Errors_SubjectPrefix;

    public static string Email_LongSQLQueries_To;

    public static string Email_Global_BCC_To;

    public static string Email_DefaultFromAddress;

    public static string Email_DefaultFromName;

    /// <summary>
    /// Set only by solvodexEmailSettings and never reset elsewhere in this class.
    /// </summary>
    public static bool Email_SettingsSet;

    public static void solvodexEmailSettings(string host, string port, string username, string password, string defaultFromAddress, string defaultFromName, string errorsTo, string longSqlQueriesTo, string globalBccTo, Email_Provider failoverProvider = default(Email_Provider), bool enableSsl = false)
    {
        modLogger.Logger.Log("Setting SMTP Host: " + solvodexCore.Nz(host, ""), "solvodexEmailSettings");
        xEmail.xEmail.Email_Provider_Primary.Host = host;
        xEmail.xEmail.Email_Provider_Primary.Port = solvodexCore.Nz(port, "25");
        xEmail.xEmail.Email_Provider_Primary.UserName = username;
        xEmail.xEmail.Email_Provider_Primary.Password = password;
        xEmail.xEmail.Email_Provider_Primary.EnableSsl = enableSsl;
        // The failover is replaced as a whole, so leaving the argument out resets it to a default
        // struct with null strings.
        xEmail.xEmail.Email_Provider_Failover = failoverProvider;
        Email_DefaultFromAddress = defaultFromAddress;
        Email_DefaultFromName = defaultFromName;
        Email_Errors_To = errorsTo;
        Email_LongSQLQueries_To = longSqlQueriesTo;
        Email_Global_BCC_To = globalBccTo;
        // CompareString treats null as an empty string and compares ignoring case, so a null or
        // empty host leaves the flag false.
        Email_SettingsSet = (Operators.CompareString(xEmail.xEmail.Email_Provider_Primary.Host, "", true) != 0);
    }

    public static string GetExceptionFooter(Exception ex, bool html)
    {
        // A null exception gives an empty footer.
        string text = "";
        if (ex != null)
        {
            // Failures while reading the frame are swallowed and the footer stays empty rather
            // than breaking the caller's error path.
            try
            {
                System.Diagnostics.StackFrame stackFrame = solvodexCore.GetCurrentStackFrame(ex);
                if (stackFrame != null)
                {
                    text += solvodexCore.F("{CR}Generated At: {0} line {1}", stackFrame.GetFileName(), solvodexCore.Nz(stackFrame.GetFileLineNumber(), ""));
                }
            }
            catch (Exception ex2)
            {
                ProjectData.SetProjectError(ex2);
                ProjectData.ClearProjectError();
            }
        }
        if (html)
        {
            // Only CRLF pairs are converted; other line breaks pass through unchanged.
            text = text.Replace("\r\n", "<br>");
        }
        return text;
    }
}
