/*
 * Builds and sends one email over SMTP from a mutable EmailItem, with a blocking wrapper, and also
 * validates address lists. SendEmailAsync resolves the sender and adds the To, CC, BCC and global
 * BCC recipients. It then adds file, stream and inline-image attachments, applies custom headers,
 * appends footers and hands the MailMessage to SendAndHandleErrorsAsync. That method tries the
 * primary provider up to three times. If no retry succeeds and the error is not one it treats
 * specially, it sends through the failover provider and mails a notice to the error address. Both
 * providers are static fields shared by every send, and each send step logs its entry, exit and
 * errors through Logger.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Text.Encodings;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Xml.XPath;
using xCore;
using static xCore.Exceptions;
using static xCore.solvodexCore;
using static xCore.solvodexEmail;
using static xCore.solvodexExtensions;
using Newtonsoft.Json;
using SkiaSharp;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static xCore.modLogger;

#pragma warning disable IDE0079
#pragma warning disable IDE1006
#pragma warning disable BC42030
#pragma warning disable BC42104
#pragma warning disable IDE0051
#pragma warning disable IDE0060
#pragma warning disable BC42024

namespace xCore.xEmail
{
    /// <summary>
    /// Holds no state apart from the two provider fields, so every caller in the process sends
    /// through the same primary and failover settings.
    /// </summary>
    public static class xEmail
    {
        /// <summary>
        /// Read on every attempt for host, port, SSL flag and credentials; the failover one is used
        /// only after the primary retries run out or are cut short.
        /// </summary>
        internal static Email_Provider Email_Provider_Primary;
        internal static Email_Provider Email_Provider_Failover;

        /// <summary>
        /// Matches one or more addresses. Each has a local part of letters, digits and the listed
        /// symbols with single dots between runs, then an @, then hyphen-allowed domain labels and
        /// a final label of 2 to 63 letters. Because each repeat may end in a comma, two addresses
        /// joined by a comma match as a whole, but IsValidEmailAddress applies it to one parsed
        /// address at a time.
        /// </summary>
        public const string EmailRegex_VB = "^([a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+(\\.[a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+)*@[a-zA-Z0-9-]+(\\.[a-zA-Z0-9-]+)*(\\.[a-zA-Z]{2,63})[,]?)+$";

        /// <summary>
        /// Carries every input of one send. SendEmailAsync writes back into it: it fills
        /// FromAddress and FromName with defaults when FromAddress is empty, and sets IsBodyHtml
        /// when an inline image is attached. Reusing an item carries those changes into the next
        /// send.
        /// </summary>
        public class EmailItem
        {
            string _ToCsv;
            string _Subject;
            string _Body;
            string _FromAddress;
            string _FromName;
            string _CcCsv;
            string _BccCsv;
            string _AttachmentsPipeSeparated;
            IDictionary<string, Stream> _Attachments;
            /// <summary>
            /// Defaults to false here, while the SendEmail wrapper passes true unless told
            /// otherwise.
            /// </summary>
            bool _IsBodyHtml = false;
            string _Footer;
            int _MillisecondsTimeoutBeforeSending = 0;
            Exception _Ex = null;
            string _EmailHeader;
            string _DebugEmailFrom;
            string _DebugEmailFromName;
            string _DebugEmailTo;
            string _DebugMessage;
            MailPriority _EmailPriority = MailPriority.Normal;

            public EmailItem()
            {
            }

            public string ToCsv { get => _ToCsv; set => _ToCsv = value; }
            public string Subject { get => _Subject; set => _Subject = value; }
            public string Body { get => _Body; set => _Body = value; }
            public string FromAddress { get => _FromAddress; set => _FromAddress = value; }
            public string FromName { get => _FromName; set => _FromName = value; }
            public string CcCsv { get => _CcCsv; set => _CcCsv = value; }
            public string BccCsv { get => _BccCsv; set => _BccCsv = value; }
            public string AttachmentsPipeSeparated { get => _AttachmentsPipeSeparated; set => _AttachmentsPipeSeparated = value; }
            public IDictionary<string, Stream> Attachments { get => _Attachments; set => _Attachments = value; }
            public bool IsBodyHtml { get => _IsBodyHtml; set => _IsBodyHtml = value; }
            public string Footer { get => _Footer; set => _Footer = value; }
            public int MillisecondsTimeoutBeforeSending { get => _MillisecondsTimeoutBeforeSending; set => _MillisecondsTimeoutBeforeSending = value; }
            public Exception Ex { get => _Ex; set => _Ex = value; }
            public string EmailHeader { get => _EmailHeader; set => _EmailHeader = value; }
            public string DebugEmailFrom { get => _DebugEmailFrom; set => _DebugEmailFrom = value; }
            public string DebugEmailFromName { get => _DebugEmailFromName; set => _DebugEmailFromName = value; }
            public string DebugEmailTo { get => _DebugEmailTo; set => _DebugEmailTo = value; }
            public string DebugMessage { get => _DebugMessage; set => _DebugMessage = value; }
            public MailPriority EmailPriority { get => _EmailPriority; set => _EmailPriority = value; }
        }

        /// <summary>
        /// Blocks the calling thread until the send finishes; because of Wait, any failure from
        /// SendEmailAsync surfaces wrapped in an AggregateException.
        /// </summary>
        public static void SendEmail(string toCsv, string subject, string body, string fromAddress = "", string fromName = "", string ccCsv = "",
            string bccCsv = "", string attachmentsPipeSeparated = "", bool isBodyHtml = true, string debugMessage = "", string debugEmailTo = "",
            string debugEmailFrom = "", string debugEmailFromName = "", string footer = "", int millisecondsTimeoutBeforeSending = 0,
            Exception exception = null, string emailHeader = "", MailPriority emailPriority = MailPriority.Normal)
        {

            EmailItem email = new EmailItem
            {
                ToCsv = toCsv,
                Subject = subject,
                Body = body,
                FromAddress = fromAddress,
                FromName = fromName,
                CcCsv = ccCsv,
                BccCsv = bccCsv,
                AttachmentsPipeSeparated = attachmentsPipeSeparated,
                IsBodyHtml = isBodyHtml,
                DebugMessage = debugMessage,
                DebugEmailTo = debugEmailTo,
                DebugEmailFrom = debugEmailFrom,
                DebugEmailFromName = debugEmailFromName,
                Footer = footer,
                MillisecondsTimeoutBeforeSending = millisecondsTimeoutBeforeSending,
                Ex = exception,
                EmailHeader = emailHeader,
                EmailPriority = emailPriority
            };

            // Starting the send on the thread pool before waiting keeps its continuations off the
            // caller's synchronization context.
            Task.Run(() => SendEmailAsync(email)).Wait();
        }

        /// <summary>
        /// Runs a fixed order of steps: sender, recipients, attachments built from the masked body,
        /// subject and priority, custom headers, then the body views. Any exception is logged and
        /// rethrown unchanged.
        /// </summary>
        public static async Task SendEmailAsync(EmailItem email)
        {
            Logger.Log("Enter", "SendEmailAsync");
            try
            {
                // Disposing the message after the send also disposes its attachments and views,
                // including the streams passed in EmailItem.Attachments, so callers must not reuse
                // those streams afterwards.
                using (var builder = new MailMessage())
                {
                    ValidateAndSetFromAddress(email, builder);
                    ValidateAndSetToAndCcAddress(email, builder);

                    // Attachments receive this masked body before the footers are appended, so any
                    // inline-image views carry the body without Footer or the exception footer.
                    string maskedBody = MaskSensitiveData(email.Body, false);
                    AddAttachments(email, builder, maskedBody);

                    // Line breaks become spaces so the subject stays one header line; a null
                    // Subject throws here and is logged and rethrown.
                    builder.Subject = email.Subject.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                    // Set before SetHeaders runs, so an X-Priority: 1 header can still raise it to
                    // High.
                    builder.Priority = email.EmailPriority;

                    if (!email.EmailHeader.IsNullOrEmpty())
                    {
                        SetHeaders(email, builder);
                    }

                    // IsBodyHtml is read after AddAttachments, so an inline image attachment has
                    // already switched it to true by this point; a null Footer concatenates as
                    // empty.
                    maskedBody = maskedBody + email.Footer + GetExceptionFooter(email.Ex, email.IsBodyHtml);
                    // Inserting at positions 0 and 1 puts the plain and HTML views ahead of any
                    // inline-image views AddAttachments appended.
                    builder.AlternateViews.Insert(0, AlternateView.CreateAlternateViewFromString(maskedBody, Encoding.UTF8, "text/plain"));
                    builder.AlternateViews.Insert(1, AlternateView.CreateAlternateViewFromString(maskedBody, Encoding.UTF8, "text/html"));

                    // All retry and failover handling lives in the callee; only failures it
                    // rethrows reach the catch below.
                    await SendAndHandleErrorsAsync(builder).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "SendEmailAsync");
                throw;
            }
            finally
            {
                Logger.Log("Exit", "SendEmailAsync");
            }
        }

        /// <summary>
        /// Falls back to the configured default sender and name only when FromAddress is empty; an
        /// explicit FromAddress keeps the caller's FromName even if that is empty.
        /// </summary>
        private static void ValidateAndSetFromAddress(EmailItem email, MailMessage builder)
        {
            if (email.FromAddress.IsNullOrEmpty())
            {
                email.FromAddress = Email_DefaultFromAddress;
                email.FromName = Email_DefaultFromName;
            }
            // Still being empty after the fallback means no default is configured either, so the
            // send stops before any recipient is processed.
            if (email.FromAddress.IsNullOrEmpty())
                throw new MissingRequiredValueException("Missing: 'From' Address");
            builder.From = new MailAddress(email.FromAddress, email.FromName);
        }

        /// <summary>
        /// Every list accepts semicolons or commas as separators. Blank entries, such as those from
        /// a doubled or trailing separator, are skipped, while a malformed entry makes MailAddress
        /// throw and ends the send.
        /// </summary>
        private static void ValidateAndSetToAndCcAddress(EmailItem email, MailMessage builder)
        {
            string toCsv = Strings.Replace(email.ToCsv, ";", ",", 1, -1, CompareMethod.Text);
            string ccCsv = Strings.Replace(email.CcCsv, ";", ",", 1, -1, CompareMethod.Text);
            string bccCsv = Strings.Replace(email.BccCsv, ";", ",", 1, -1, CompareMethod.Text);

            Logger.Log($"To: '{toCsv}'", "ValidateAndSetToAndCcAddress");
            foreach (string toAddress in Strings.Split(toCsv, ",", -1, CompareMethod.Text)
                     .Where(s => !s.Trim().IsNullOrEmpty()))
            {
                builder.To.Add(new MailAddress(toAddress.Trim()));
            }

            // Only To is required; CC and BCC may stay empty.
            if (builder.To.Count == 0)
                throw new MissingRequiredValueException("Missing: 'To' Address");

            if (ccCsv.IsNotNullOrWhiteSpace())
            {
                Logger.Log($"CC: '{ccCsv}'", "ValidateAndSetToAndCcAddress");
            }
            foreach (string ccAddress in Strings.Split(ccCsv, ",", -1, CompareMethod.Text)
                     .Where(s => !s.Trim().IsNullOrEmpty()))
            {
                builder.CC.Add(new MailAddress(ccAddress.Trim()));
            }

            if (bccCsv.IsNotNullOrWhiteSpace())
            {
                Logger.Log($"BCC: '{bccCsv}'", "ValidateAndSetToAndCcAddress");
            }
            foreach (string bccAddress in Strings.Split(bccCsv, ",", -1, CompareMethod.Text)
                     .Where(s => !s.Trim().IsNullOrEmpty()))
            {
                builder.Bcc.Add(new MailAddress(bccAddress.Trim()));
            }

            // The global BCC list is added to every message on top of the item's own BCC, and it
            // is split only on commas because no semicolon replacement is applied to it.
            if (Email_Global_BCC_To.IsNotNullOrWhiteSpace())
            {
                Logger.Log($"BCC (global): '{Email_Global_BCC_To}'", "ValidateAndSetToAndCcAddress");
            }
            foreach (string bccAddress in Strings.Split(Email_Global_BCC_To, ",", -1, CompareMethod.Text)
                     .Where(s => !s.Trim().IsNullOrEmpty()))
            {
                builder.Bcc.Add(new MailAddress(bccAddress.Trim()));
            }
        }

        private static void AddAttachments(EmailItem email, MailMessage builder, string maskedBody)
        {
            AddFileAttachments(email, builder, maskedBody);
            AddStreamAttachments(email, builder, maskedBody);
        }

        /// <summary>
        /// Splits on '|' and handles each entry. A "cid:" prefix becomes an inline JPEG in an extra
        /// HTML view, an "S3_ " prefix aborts the send, and any other non-blank entry is treated as
        /// a file path.
        /// </summary>
        private static void AddFileAttachments(EmailItem email, MailMessage builder, string maskedBody)
        {
            if (!email.AttachmentsPipeSeparated.IsNullOrEmpty())
            {
                string[] attachments = email.AttachmentsPipeSeparated.Split('|');
                foreach (string attachment in attachments)
                {
                    // The prefix check ignores case and leading spaces; each inline image gets its
                    // own HTML view holding the whole masked body with just that one linked
                    // resource.
                    if (attachment.ToLower().Trim().StartsWith("cid:", StringComparison.OrdinalIgnoreCase))
                    {
                        var image = new LinkedResource(attachment.xMid(5), "image/jpeg")
                        {
                            ContentId = GetImageFileName(attachment.xMid(5))
                        };
                        var view = AlternateView.CreateAlternateViewFromString(maskedBody, null, "text/html");
                        view.LinkedResources.Add(image);
                        builder.AlternateViews.Add(view);
                        email.IsBodyHtml = true;
                    }
                    else if (attachment.StartsWith("S3_ ", StringComparison.OrdinalIgnoreCase))
                    {
                        // Raised mid-loop, so entries earlier in the list are already attached to
                        // a message that is then disposed unsent.
                        throw new InvalidValueException("Unable to send S3 email attachments");
                    }
                    else if (attachment.Trim() != "")
                    {
                        // The path is trimmed before the file is loaded as an attachment.
                        builder.Attachments.Add(new Attachment(attachment.Trim()));
                    }
                }
            }
        }

        /// <summary>
        /// Dictionary keys name each stream: a "cid:" key makes the stream an inline JPEG in its
        /// own HTML view, and any other key becomes the attachment's file name.
        /// </summary>
        private static void AddStreamAttachments(EmailItem email, MailMessage builder, string maskedBody)
        {
            if (email.Attachments != null)
            {
                foreach (KeyValuePair<string, Stream> attachment in email.Attachments)
                {
                    if (attachment.Key.StartsWith("cid:", StringComparison.OrdinalIgnoreCase))
                    {
                        // The content ID comes from the key, not the stream, so the HTML body must
                        // refer to the name GetImageFileName derives from that key.
                        var image = new LinkedResource(attachment.Value, "image/jpeg")
                        {
                            ContentId = GetImageFileName(attachment.Key.xMid(5))
                        };
                        var view = AlternateView.CreateAlternateViewFromString(maskedBody, null, "text/html");
                        view.LinkedResources.Add(image);
                        builder.AlternateViews.Add(view);
                        email.IsBodyHtml = true;
                    }
                    else
                    {
                        builder.Attachments.Add(new Attachment(attachment.Value, attachment.Key));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the file name without directory or extension, minus everything up to and
        /// including the first dash. For "images/123-logo.png" the name is "123-logo" and IndexOf
        /// gives 3, so the result starts at 4 and is "logo". With no dash, IndexOf is -1, the start
        /// becomes 0 and the whole name is kept.
        /// </summary>
        private static string GetImageFileName(string attachmentPath)
        {
            string fileName = Path.GetFileNameWithoutExtension(attachmentPath);
            int dashIndex = fileName.IndexOf('-') + 1;
            return fileName.Substring(dashIndex);
        }

        /// <summary>
        /// Reads header lines separated by carriage returns, each in "Name: Value" form; line feeds
        /// are stripped from every part, so both CRLF and CR endings work.
        /// </summary>
        private static void SetHeaders(EmailItem email, MailMessage builder)
        {
            string[] headerLines = email.EmailHeader.Split('\r');
            // Only the first two colon-separated parts are used, and every part must be non-blank.
            // "X-Tag: a" adds X-Tag=a and "X-Tag:" is dropped. "X-Time: 10:30" adds X-Time=10
            // because the value is split again at its colon.
            var emailHeaders = headerLines.Select(headerLine => headerLine.Split(':'))
                             .Select(headerPart => headerPart.Select(part => part.Trim().Replace("\n", "")).ToArray())
                             .Where(headerPart => headerPart.Length > 1 && Array.TrueForAll(headerPart, solvodexExtensions.IsNotNullOrWhiteSpace));

            foreach (string[] headerPart in emailHeaders)
            {
                builder.Headers.Add(headerPart[0], headerPart[1]);
                // Compares name and value case-insensitively; any other X-Priority value leaves
                // the priority that came from EmailPriority unchanged.
                if (String.Equals(headerPart[0], "x-priority", StringComparison.OrdinalIgnoreCase) &&
                    String.Equals(headerPart[1], "1", StringComparison.OrdinalIgnoreCase))
                {
                    builder.Priority = MailPriority.High;
                }
            }
        }

        /// <summary>
        /// Tries the primary provider up to three times, then the failover. Invalid-address errors
        /// are rethrown at once with no failover. "mailbox unavailable or not local" ends the send
        /// quietly with nothing delivered. "too many connection" skips the remaining tries.
        /// </summary>
        private static async Task SendAndHandleErrorsAsync(MailMessage builder)
        {
            Logger.Log("Enter", "SendAndHandleErrorsAsync");
            try
            {
                // Counts the remaining tries. Generic failures take it from 3 to 2, 1 and 0, so
                // the loop ends after the third failed attempt and the last exception goes to the
                // failover.
                int determination = 3;
                Exception receivedEx = null;

                do
                {
                    try
                    {
                        await InitializeClientAndSendAsync(builder).ConfigureAwait(false);
                        return;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, "SendAndHandleErrorsAsync");
                        // Errors are classified only by their lower-cased message text, so
                        // different wording from SmtpClient or the server changes which branch is
                        // taken.
                        if (ex.Message.ToLower().Contains("invalid address") ||
                            ex.Message.ToLower().Contains("invalid email address"))
                        {
                            throw;
                        }
                        else if (ex.Message.ToLower().Contains("mailbox unavailable or not local"))
                        {
                            // Returns without rethrowing, so neither the caller nor the failover
                            // sees this failure beyond the log entry.
                            return;
                        }

                        receivedEx = ex;
                        // Setting the count to zero ends the loop after this single attempt and
                        // goes straight to the failover.
                        if (ex.Message.ToLower().Contains("too many connection"))
                        {
                            determination = 0;
                        }
                        else
                        {
                            determination = determination - 1;
                        }
                    }
                } while (determination > 0 && receivedEx != null);

                // Reached only once the loop has run out, since success and the two special cases
                // leave through return or throw above.
                if (receivedEx != null)
                {
                    await InitializeFailoverClientAndSendAsync(builder, receivedEx).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "SendAndHandleErrorsAsync");
                throw;
            }
            finally
            {
                Logger.Log("Exit", "SendAndHandleErrorsAsync");
            }
        }

        /// <summary>
        /// Builds a fresh SmtpClient from the primary settings for each attempt and disposes it
        /// afterwards; errors are logged and rethrown for the retry loop to classify.
        /// </summary>
        private static async Task InitializeClientAndSendAsync(MailMessage builder)
        {
            Logger.Log("Enter", "InitializeClientAndSendAsync");
            try
            {
                Logger.Log($"Email Provider Host: {Email_Provider_Primary.Host}", "InitializeClientAndSendAsync");
                using (var smtpClient = new SmtpClient(Email_Provider_Primary.Host, solvodexCore.NzInt(Email_Provider_Primary.Port)))
                {
                    smtpClient.EnableSsl = Email_Provider_Primary.EnableSsl;
                    smtpClient.Credentials = new NetworkCredential(
                        Email_Provider_Primary.UserName,
                        Email_Provider_Primary.Password);

                    await smtpClient.SendMailAsync(builder).ConfigureAwait(false);
                    Logger.Log("Send successful.", "InitializeClientAndSendAsync");
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "InitializeClientAndSendAsync");
                throw;
            }
            finally
            {
                Logger.Log("Exit", "InitializeClientAndSendAsync");
            }
        }

        /// <summary>
        /// Sends the original message through the failover provider, then uses the same client to
        /// send a notice about the primary failure to the error address. Any error here becomes one
        /// Exception naming both errors, with the primary exception as inner exception. That
        /// includes the missing-host check and a failed notice after the original already went out.
        /// </summary>
        private static async Task InitializeFailoverClientAndSendAsync(MailMessage builder, Exception ex)
        {
            Logger.Log("Enter", "InitializeFailoverClientAndSendAsync");
            try
            {
                // Thrown inside the try, so the catch below wraps it and the primary error text
                // appears twice in the message the caller receives.
                if (Email_Provider_Failover.Host.IsNullOrEmpty())
                {
                    throw new MissingRequiredValueException("Error: " + ex.Message + "; Failover Host not provided.", ex);
                }

                using (var smtpClient = new SmtpClient(Email_Provider_Failover.Host, solvodexCore.NzInt(Email_Provider_Failover.Port)))
                {
                    smtpClient.EnableSsl = Email_Provider_Failover.EnableSsl;
                    smtpClient.Credentials = new NetworkCredential(
                        Email_Provider_Failover.UserName,
                        Email_Provider_Failover.Password);

                    await smtpClient.SendMailAsync(builder).ConfigureAwait(false);

                    // The notice always uses the default sender and goes only to the error
                    // address, whatever the original message's sender and recipients were.
                    using (var failoverMessage = new MailMessage())
                    {
                        failoverMessage.From = new MailAddress(Email_DefaultFromAddress, Email_DefaultFromName);
                        failoverMessage.To.Add(new MailAddress(Email_Errors_To));
                        failoverMessage.Subject = "Primary Email Server - Connection Failed";

                        // Placeholders 0 to 4 receive, in order, the primary host, primary port,
                        // primary error text, failover host and failover port.
                        string bodyMessage = solvodexCore.F("Primary email server is down.<br /><br />" +
                            @"Host: {0}<br />Port: {1}<br /><br />Error: {2}<br /><br />--------------------<br /><br />" +
                            @"Email generated by failover server.<br /><br />Host: {3}<br />Port: {4}",
                            Email_Provider_Primary.Host, Email_Provider_Primary.Port, ex.Message,
                            Email_Provider_Failover.Host, Email_Provider_Failover.Port);

                        failoverMessage.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(bodyMessage, Encoding.UTF8, "text/html"));
                        failoverMessage.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(bodyMessage, Encoding.UTF8, "text/html"));

                        // Sent only after the original message went through the failover, so the
                        // notice means delivery succeeded there.
                        await smtpClient.SendMailAsync(failoverMessage).ConfigureAwait(false);
                        Logger.Log("Send successful following failure.", "InitializeFailoverClientAndSendAsync");
                    }
                }
            }
            catch (Exception subEx)
            {
                Logger.LogException(subEx, "InitializeFailoverClientAndSendAsync");
                throw new Exception("Primary Host Error: " + ex.Message + "; Failover Host Error : " + subEx.Message, ex);
            }
            finally
            {
                Logger.Log("Exit", "InitializeFailoverClientAndSendAsync");
            }
        }

        /// <summary>
        /// Returns false for null or empty input and returns the matching flag for "n/a" (any case)
        /// or ".". Otherwise every comma- or semicolon-separated entry must parse as a MailAddress
        /// whose bare address matches EmailRegex_VB.
        /// </summary>
        public static bool IsValidEmailAddress(string email, bool allowNa = false, bool allowPeriod = false)
        {
            if (email.IsNullOrEmpty())
                return false;

            if (email.ToLower() == "n/a")
                return allowNa;

            if (email == ".")
                return allowPeriod;

            // A trailing or doubled separator yields an empty entry, which MailAddress rejects, so
            // a list ending in a semicolon is invalid.
            email = email.Replace(";", ",");
            foreach (string emailAddress in email.Split(','))
            {
                try
                {
                    // A display-name form passes because only the parsed Address part is tested
                    // against the regex.
                    var address = new MailAddress(emailAddress.Trim());
                    if (!Regex.IsMatch(address.Address, EmailRegex_VB))
                        return false;
                }
                catch (Exception ex)
                {
                    Logger.LogIgnoredException(ex, "", "IsValidEmailAddress");
                    // Any parse failure is logged as ignored and reported as invalid rather than
                    // thrown.
                    return false;
                }
            }
            return true;
        }
    }
}
