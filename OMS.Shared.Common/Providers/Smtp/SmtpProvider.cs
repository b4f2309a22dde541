/*
 * Sends HTML mail through MailKit SMTP and reads or flags inbox messages over IMAP, using the
 * settings that Init stores. Init must be called before any other instance method. The Send and
 * SendWithAttachments overloads all lead to the full SendWithAttachments, which checks recipients,
 * builds a MimeMessage and hands it to the virtual SendMessage. SendMessage, GetSmtpClient,
 * AuthenticateImapClient, GetIncomingEmails and MarkAsSeen are virtual, so a subclass can replace
 * the transport or the authentication. Fetched messages are turned into RawIncomingEmail by the
 * injected mapper.
 */
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Smtp;
using MailKit.Search;
using MimeKit;
using NLog;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Net.Security;
using SmtpClient = MailKit.Net.Smtp.SmtpClient;

namespace OMS.Shared.Common.Providers.Smtp
{
    public class SmtpProvider : ISmtpProvider
    {
        public const string MessageTrackDomainEx = "@mailtrack-example";

        /// <summary>
        /// Null until Init runs. A send before that is caught and reported as not sent, with the
        /// InvalidOperationException message as the reason.
        /// </summary>
        protected ISmtpSettingsModel Settings;

        private readonly Logger _logger;

        protected readonly IncomingEmailMimeMapper MimeMapper;

        public SmtpProvider(LoggerFactory logger, IncomingEmailMimeMapper incomingEmailMimeMapper)
        {
            _logger = logger.Logger;
            MimeMapper = incomingEmailMimeMapper;
        }

        public void Init(ISmtpSettingsModel settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// The result can be passed as uniqueId, where it becomes the Message-Id header that
        /// MarkAsSeen later searches for.
        /// </summary>
        public static string GetUniqueMessageId()
        {
            return $"{Guid.NewGuid()}{MessageTrackDomainEx}";
        }

        /// <summary>
        /// Passing file: null becomes the one-element array [null], which the array overload
        /// filters out, so the message goes without attachments.
        /// </summary>
        public SendEmailResult Send(string to, string[] copy, string subject, string body)
        {
            return SendWithAttachments(to, copy, subject, body, file: null);
        }

        /// <summary>
        /// Drops null entries and opens each file at FilePath as an Attachment, then sends with no
        /// cc.
        /// </summary>
        public SendEmailResult SendWithAttachments(string to, string subject, string body, AttachmentModel[] files)
        {
            var models = files.Where(c => c != null).ToArray();

            foreach (var item in models)
            {
                // Each Attachment holds an open file stream; the full overload disposes these
                // streams after a successful send.
                item.Attachment = new Attachment(item.FilePath);
            }

            return SendWithAttachments(to, null, subject, body, models, null);
        }

        public SendEmailResult SendWithAttachments(string to, string[] copy, string subject, string body, AttachmentModel file)
        {
            // Wraps the single attachment in an array even when it is null; the array overload
            // removes the null.
            return SendWithAttachments(to, copy, subject, body, [file]);
        }

        public SendEmailResult SendWithAttachments(string to, string[] copy, string subject, string body,
            AttachmentModel[] files)
        {
            var models = files.Where(c => c != null).ToArray();

            foreach (var item in models)
            {
                item.Attachment = new Attachment(item.FilePath);
            }

            return SendWithAttachments(to, copy, subject, body, models, null);
        }

        /// <summary>
        /// Virtual entry point that adds no bcc and no explicit reply address.
        /// </summary>
        public virtual SendEmailResult SendWithAttachments(string to, string[] copy, string subject, string body,
            AttachmentModel[] files, string uniqueId = null, string[] replyTo = null)
        {
            return SendWithAttachments(to, copy, null, subject, body, files, uniqueId, replyTo, null);
        }

        public SendEmailResult SendWithAttachments(string to, string[] copy, string[] bcc, string subject, string body,
            AttachmentModel[] files, string uniqueId = null, string[] replyTo = null, string replyToAddress = null)
        {
            SendEmailResult resultModel = new();

            // Every exception in this block is logged and returned as IsSent=false with the
            // exception message, instead of being thrown.
            try
            {
                if (Settings == null)
                {
                    throw new InvalidOperationException("Please call Init before send message");
                }

                // An empty or whitespace "to" returns not sent, with no FailedReason.
                if (string.IsNullOrWhiteSpace(to))
                {
                    resultModel.IsSent = false;
                    return resultModel;
                }

                var recipients = to.Split([',', ';'], StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim())
                    .ToArray();

                if (recipients.Length == 0)
                {
                    resultModel.IsSent = false;
                    return resultModel;
                }

                var message = new MimeMessage();
                // MailboxAddress takes the display name first, so OutboundEmail is the display
                // name and SmtpUsername is the actual sender address.
                message.From.Add(new MailboxAddress(Settings.OutboundEmail, Settings.SmtpUsername));
                message.Subject = subject;
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    // Without a uniqueId, Message-Id keeps MimeKit's default.
                    message.MessageId = uniqueId;
                }

                if (replyTo != null && replyTo.Any())
                {
                    // In-Reply-To takes only the first id, while References lists all of them, so
                    // the message threads under that conversation.
                    message.InReplyTo = replyTo.First();

                    foreach (var item in replyTo)
                    {
                        message.References.Add(item);
                    }
                }

                // If explicit reply address is provided, add it to reply-to headers
                if (!string.IsNullOrWhiteSpace(replyToAddress))
                {
                    message.ReplyTo.Add(new MailboxAddress(replyToAddress, replyToAddress));
                }

                foreach (var item in recipients)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        string email = CleanEmailAddress(item);
                        message.To.Add(new MailboxAddress(email, email));
                    }
                }

                // Cc entries are not split on separators, so each array element must be a single
                // address.
                if (copy != null && copy.Any())
                {
                    foreach (var item in copy)
                    {
                        if (!string.IsNullOrWhiteSpace(item))
                        {
                            string email = CleanEmailAddress(item);
                            message.Cc.Add(new MailboxAddress(email, email));
                        }
                    }
                }

                if (bcc != null && bcc.Any())
                {
                    foreach (var item in bcc)
                    {
                        if (!string.IsNullOrWhiteSpace(item))
                        {
                            string email = CleanEmailAddress(item);
                            message.Bcc.Add(new MailboxAddress(email, email));
                        }
                    }
                }

                // The body is always treated as HTML; no plain-text part is built.
                var builder = new BodyBuilder { HtmlBody = body };
                if (files is { Length: > 0 })
                {
                    foreach (var item in files)
                    {
                        // Items marked SendByLink are not embedded. Other items must already have
                        // an Attachment set, otherwise the null access is caught and reported as a
                        // failed send.
                        if (item != null && !item.SendByLink)
                        {
                            // This seems to be necessary before MimeKit can accept the stream.
                            item.Attachment.ContentStream.Position = 0;

                            // Attachments without a name are silently left out.
                            if (item.Attachment.Name != null)
                            {
                                _ = builder.Attachments.Add(item.Attachment.Name, item.Attachment.ContentStream);
                            }
                        }
                    }
                }

                message.Body = builder.ToMessageBody();

                // The virtual delivery step; a failure here returns early with its reason, before
                // any attachment streams are disposed.
                SendEmailResult sendResult = SendMessage(message);
                if (!sendResult.IsSent)
                {
                    resultModel.IsSent = false;
                    resultModel.FailedReason = sendResult.FailedReason;
                    return resultModel;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                resultModel.IsSent = false;
                resultModel.FailedReason = ex.Message;
                return resultModel;
            }

            resultModel.IsSent = true;

            // Runs only on the success path and releases the file streams opened by the overloads
            // above.
            if (files.IsNotEmpty())
            {
                foreach (var file in files)
                {
                    file?.Attachment?.Dispose();
                }
            }

            return resultModel;
        }

        /// <summary>
        /// Delivery seam: SMTP in this class, Graph in the Ex subclass.
        /// </summary>
        protected virtual SendEmailResult SendMessage(MimeMessage message)
        {
            using SmtpClient client = GetSmtpClient();
            // The base GetSmtpClient throws rather than returning null, but overrides may return
            // null to signal a failed login.
            if (client == null)
            {
                return new SendEmailResult() { IsSent = false, FailedReason = "Can't login to email box" };
            }

            client.Send(message);

            try
            {
                // By this point the message is already accepted, so a failed QUIT is only logged
                // and the result still reports sent.
                client.Disconnect(true);
            }
            catch (Exception quitEx)
            {
                _logger.Warn(quitEx, "Email was delivered but the SMTP session did not close cleanly");
            }

            return new SendEmailResult() { IsSent = true };
        }

        /// <summary>
        /// Plain IMAP password authentication.
        /// </summary>
        protected virtual void AuthenticateImapClient(ImapClient client)
        {
            // Removing XOAUTH2 makes MailKit pick a password mechanism instead of OAuth.
            client.AuthenticationMechanisms.Remove("XOAUTH2");
            client.Authenticate(Settings.SmtpUsername, Settings.SmtpPassword);
        }

        public virtual IList<RawIncomingEmail> GetIncomingEmails(IncomingEmailQuery query)
        {
            var messages = new List<RawIncomingEmail>();

            using (var client = new ImapClient())
            {
                // A null ImapPort becomes 0, which MailKit treats as "use the default port" for
                // the chosen SSL mode.
                client.Connect(Settings.ImapServer, Settings.ImapPort ?? 0, Settings.SmtpUseSsl);
                AuthenticateImapClient(client);

                IMailFolder inbox = client.Inbox;
                if (inbox == null)
                {
                    return [];
                }

                // The folder is opened read-only, so fetching here does not set flags; marking
                // messages seen is left to MarkAsSeen.
                inbox.Open(FolderAccess.ReadOnly);

                var uniqueIds = inbox.Search(SearchOptions.All, BuildSearchQuery(query));
                foreach (UniqueId uniqueId in uniqueIds.UniqueIds)
                {
                    MimeMessage message = inbox.GetMessage(uniqueId);
                    // Messages that the mapper returns as null are skipped.
                    RawIncomingEmail email = MimeMapper.Map(message);
                    if (email != null)
                    {
                        messages.Add(email);
                    }
                }

                client.Disconnect(true);

                return messages;
            }
        }

        private static SearchQuery BuildSearchQuery(IncomingEmailQuery query)
        {
            // A null query or UnreadOnly=false searches all messages; UnreadOnly=true limits the
            // search to messages without the Seen flag.
            SearchQuery searchQuery = query is { UnreadOnly: true } ? SearchQuery.NotSeen : SearchQuery.All;

            if (query is { DeliveredAfterUtc: not null })
            {
                // Narrows the search by the server's delivery date, using the offset converted to
                // UTC.
                searchQuery = searchQuery.And(SearchQuery.DeliveredAfter(query.DeliveredAfterUtc.Value.UtcDateTime));
            }

            return searchQuery;
        }

        public virtual void MarkAsSeen(IList<string> messageIds)
        {
            // A null or empty list returns without opening a connection.
            if (messageIds == null || messageIds.Count == 0)
            {
                return;
            }

            using (var client = new ImapClient())
            {
                client.Connect(Settings.ImapServer, Settings.ImapPort ?? 0, Settings.SmtpUseSsl);
                AuthenticateImapClient(client);

                IMailFolder inbox = client.Inbox;
                // Read-write access is needed to change flags.
                inbox.Open(FolderAccess.ReadWrite);

                var uids = new List<UniqueId>();
                foreach (string id in messageIds.Where(id => !string.IsNullOrEmpty(id)))
                {
                    // HeaderContains matches by substring, so one id may match several messages or
                    // none; every match is collected.
                    IList<UniqueId> found = inbox.Search(SearchQuery.HeaderContains("Message-Id", id));
                    uids.AddRange(found);
                }

                if (uids.Count > 0)
                {
                    // silent=true asks the server not to send back the updated flags.
                    inbox.AddFlags(uids, MessageFlags.Seen, true);
                }

                client.Disconnect(true);
            }
        }

        protected virtual SmtpClient GetSmtpClient()
        {
            if (!Settings.SmtpPort.HasValue)
            {
                // This throw is not caught here; a send caller's catch turns it into a failed
                // result.
                throw new ArgumentNullException("SmtpPort");
            }

            var client = new SmtpClient();
            try
            {
                // Auto lets MailKit choose implicit SSL or STARTTLS based on the port.
                client.Connect(Settings.SmtpServer, Settings.SmtpPort.Value, MailKit.Security.SecureSocketOptions.Auto);
                client.Authenticate(Settings.SmtpUsername, Settings.SmtpPassword);
            }
            catch
            {
                // The client is disposed on a connect or login failure so the socket is not left
                // open, then the exception is rethrown for the caller to report.
                client.Dispose();
                throw;
            }

            return client;
        }

        private string CleanEmailAddress(string email)
        {
            // Only space characters are removed; tabs and other whitespace stay.
            return email.Replace(" ", string.Empty);
        }
    }
}
