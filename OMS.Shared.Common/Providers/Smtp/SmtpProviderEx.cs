using Flurl;
using Flurl.Http;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using NLog;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Providers.Smtp.Authorization.Google;
using OMS.Shared.Common.Providers.Smtp.Authorization.Google.Results;
using OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365;
using OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365.Results;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OMS.Shared.Common.Providers.Smtp
{
    /// <summary>
    /// Adds OAuth on top of the base class: Google XOAUTH2 for SMTP, and Microsoft 365 through
    /// Graph for sending, reading and marking mail.
    /// </summary>
    public class SmtpProviderEx : SmtpProvider, IOAuthSmtpProvider
    {
        private const string GraphBaseUrl = "https://graph.microsoft.com/v1.0";
        private const int GraphPageSize = 50;

        // Safety rail for the paging loop: stops a service that keeps returning a next link
        // from spinning forever. At 40 pages this is 2000 messages in one cycle.
        private const int MaxGraphPages = 40;

        public const string GoogleInvalidGrantError = "invalid_grant";

        private readonly IGoogleAuthorizationProvider _googleAuthorizationProvider;
        private readonly IMicrosoft365AuthorizationProvider _microsoft365AuthorizationProvider;
        private readonly IRefreshUserSmtpTokenService _refreshUserSmtpTokenService;
        private readonly Logger _logger;

        public SmtpProviderEx(LoggerFactory logger, IncomingEmailMimeMapper incomingEmailMimeMapper, IGoogleAuthorizationProvider googleAuthorizationProvider, IMicrosoft365AuthorizationProvider microsoft365AuthorizationProvider, IRefreshUserSmtpTokenService refreshUserSmtpTokenService) : base(logger, incomingEmailMimeMapper)
        {
            _googleAuthorizationProvider = googleAuthorizationProvider;
            _microsoft365AuthorizationProvider = microsoft365AuthorizationProvider;
            _refreshUserSmtpTokenService = refreshUserSmtpTokenService;
            _logger = logger.Logger;
        }

        private bool IsMicrosoft365
        {
            get { return Settings.SmtpAuthorizationMode == SmtpAuthorizationMode.Microsoft365; }
        }

        /// <summary>
        /// Every failure returns null and never throws, so the caller reports "Can't login".
        /// SmtpPort must have a value in every mode here.
        /// </summary>
        protected override SmtpClient GetSmtpClient()
        {
            var smtpClient = new SmtpClient();
            try
            {
                //Password authentication
                if (Settings.SmtpAuthorizationMode == SmtpAuthorizationMode.None)
                {
                    smtpClient.Connect(Settings.SmtpServer, Settings.SmtpPort.Value, SecureSocketOptions.Auto);
                    smtpClient.Authenticate(Settings.SmtpUsername, Settings.SmtpPassword);
                }
                else
                {
                    string storedToken = Settings.SmtpAuthorizationToken;
                    // Every non-password mode, Microsoft 365 included, goes through the Google
                    // refresh path when SMTP is used.
                    smtpClient.Connect(Settings.SmtpServer, Settings.SmtpPort.Value, SecureSocketOptions.StartTls);

                    //Google authorization (XOAUTH2)
                    _googleAuthorizationProvider.SetUserData(storedToken);
                    RefreshGoogleTokenResult tokenResult =
                        AsyncHelper.RunSync(() => _googleAuthorizationProvider.RefreshToken(Settings.SmtpUsername));

                    if (tokenResult == null)
                    {
                        // The stored blob has no refresh token, so there is nothing to refresh with.
                        // Leave the token in place and let this send fail.
                        _logger.Warn($"[Smtp] Google token refresh for {Settings.SmtpUsername} has no refresh token to use; failing this send without touching the stored token.");
                        smtpClient.Dispose();
                        return null;
                    }

                    // When the credential has no token there is nothing to authenticate with,
                    // so the connection is released and this send fails.
                    if (tokenResult.Credential.Token != null)
                    {
                        SaslMechanismOAuth2 oauth2 =
                            new(tokenResult.Credential.UserId, tokenResult.Credential.Token.AccessToken);
                        smtpClient.Authenticate(oauth2);
                    }
                    else
                    {
                        _logger.Warn($"[Smtp] Google token refresh for {Settings.SmtpUsername} returned a credential without a token; failing this send.");
                        smtpClient.Dispose();
                        return null;
                    }

                    // A refreshed token is written back against the old stored value, so later
                    // sends reuse it instead of refreshing again.
                    if (tokenResult.Refreshed)
                    {
                        _ = AsyncHelper.RunSync(() =>
                            _refreshUserSmtpTokenService.RefreshUserSmtpToken(
                                _googleAuthorizationProvider.GetUserData(), Settings.SmtpUsername, storedToken));
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    _logger.Error(ex);

                    // Clearing the stored token logs the user out, so it only happens when Google
                    // rejected the credential itself (invalid_grant). Network drops, TLS and smtp
                    // failures propagate here too and must not be mistaken for a revoked grant.
                    if (Settings.SmtpAuthorizationMode == SmtpAuthorizationMode.Google && IsAuthorizationRejection(ex))
                    {
                        _ = AsyncHelper.RunSync(() =>
                            _refreshUserSmtpTokenService.CleanToken(Settings.SmtpUsername, Settings.SmtpAuthorizationToken));
                    }
                }
                finally
                {
                    // Always release the socket: an exception in the classification above must
                    // not be able to abandon the connection the exception came from.
                    smtpClient.Dispose();
                }

                return null;
            }

            return smtpClient;
        }

        /// <summary>
        /// Only a Google token error whose code is invalid_grant counts as a revoked grant. Every
        /// other exception type returns false.
        /// </summary>
        private bool IsAuthorizationRejection(Exception ex)
        {
            if (ex is Google.Apis.Auth.OAuth2.Responses.TokenResponseException tokenEx)
            {
                return tokenEx.Error?.Error == GoogleInvalidGrantError;
            }

            return false;
        }

        protected override SendEmailResult SendMessage(MimeMessage message)
        {
            if (!IsMicrosoft365)
            {
                return base.SendMessage(message);
            }

            return SendViaMicrosoftGraph(message);
        }

        /// <summary>
        /// POSTs the mime message to Graph's sendMail endpoint.
        /// </summary>
        private SendEmailResult SendViaMicrosoftGraph(MimeMessage message)
        {
            try
            {
                string token = AsyncHelper.RunSync(() => AcquireGraphTokenAsync());

                // Graph sendMail accepts the raw MIME base64-encoded as the text body, so the
                // headers and attachments built upstream are kept as they are.
                using var mime = new MemoryStream();
                message.WriteTo(mime);
                string base64Mime = Convert.ToBase64String(mime.ToArray());

                Url url = GraphBaseUrl.AppendPathSegments("users", Settings.SmtpUsername, "sendMail");

                _ = AsyncHelper.RunSync(() =>
                    url.WithOAuthBearerToken(token).PostStringAsync(base64Mime));

                return new SendEmailResult() { IsSent = true };
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                return new SendEmailResult() { IsSent = false, FailedReason = ex.Message };
            }
        }

        public override IList<RawIncomingEmail> GetIncomingEmails(IncomingEmailQuery query)
        {
            if (!IsMicrosoft365)
            {
                return base.GetIncomingEmails(query);
            }

            var messages = AsyncHelper.RunSync(() => GetIncomingEmailsViaGraphAsync(query));
            return messages;
        }

        private async Task<IList<RawIncomingEmail>> GetIncomingEmailsViaGraphAsync(IncomingEmailQuery query)
        {
            var messages = new List<RawIncomingEmail>();
            string token = await AcquireGraphTokenAsync();

            string filter = BuildGraphFilter(query);
            // Only id and internetMessageId are selected, because the full content is downloaded
            // separately as MIME for each message.
            Url url = GraphBaseUrl.AppendPathSegments("users", Settings.SmtpUsername, "mailFolders", "inbox", "messages")
                .SetQueryParam("$select", "id,internetMessageId")
                .SetQueryParam("$top", GraphPageSize);

            if (!string.IsNullOrEmpty(filter))
            {
                url = url.SetQueryParam("$filter", filter);
            }

            // $top caps a page, so the cycle follows @odata.nextLink until the mailbox has no
            // more pages.
            string nextPage = url.ToString();
            int page = 0;
            while (!string.IsNullOrEmpty(nextPage) && page < MaxGraphPages)
            {
                string json = await nextPage.WithOAuthBearerToken(token).GetStringAsync();
                var parsed = JObject.Parse(json);

                // A page with no value array is treated as empty instead of failing the cycle.
                foreach (JToken item in parsed["value"] ?? new JArray())
                {
                    string messageId = item["id"]?.ToString();
                    if (string.IsNullOrEmpty(messageId))
                    {
                        continue;
                    }

                    // The message is fetched as MIME and parsed with the same mapper the IMAP path uses.
                    Url mimeUrl = GraphBaseUrl.AppendPathSegments("users", Settings.SmtpUsername, "messages", messageId, "$value");
                    using System.IO.Stream mimeStream =
                        await mimeUrl.WithOAuthBearerToken(token).GetStreamAsync();

                    MimeMessage mime = await MimeMessage.LoadAsync(mimeStream);
                    RawIncomingEmail email = MimeMapper.Map(mime);
                    if (email != null)
                    {
                        messages.Add(email);
                    }
                }

                // The next link already carries the filter and paging state, so it is requested as
                // it is.
                nextPage = parsed["@odata.nextLink"]?.ToString();
                page++;
            }

            if (page >= MaxGraphPages && !string.IsNullOrEmpty(nextPage))
            {
                // The cap exists so a pager that keeps returning a next link cannot loop this
                // cycle forever. Surface it, because a box with more than this backlog relies on
                // later cycles for the tail.
                _logger.Warn($"[Graph] Incoming mail for {Settings.SmtpUsername} hit the {MaxGraphPages}-page cap; older messages this cycle were skipped (they are re-polled next cycle).");
            }

            return messages;
        }

        public override void MarkAsSeen(IList<string> messageIds)
        {
            if (IsMicrosoft365)
            {
                AsyncHelper.RunSync(() => MarkAsSeenViaGraphAsync(messageIds));
                return;
            }

            base.MarkAsSeen(messageIds);
        }

        private async Task MarkAsSeenViaGraphAsync(IList<string> messageIds)
        {
            if (messageIds == null || messageIds.Count == 0)
            {
                return;
            }

            string token = await AcquireGraphTokenAsync();

            foreach (string id in messageIds.Where(id => !string.IsNullOrEmpty(id)))
            {
                // tracker-id in Graph arrives as an internetMessageId, which Graph has no direct
                // lookup for - resolve it through a filter, then patch the matched message as read.
                string markerValue = id.StartsWith("<") ? id : $"<{id}>";

                Url lookupUrl = GraphBaseUrl.AppendPathSegments("users", Settings.SmtpUsername, "messages")
                    .SetQueryParam("$select", "id")
                    .SetQueryParam("$top", 1)
                    .SetQueryParam("$filter", $"internetMessageId eq '{markerValue.Replace("'", "''")}'");

                string json = await lookupUrl.WithOAuthBearerToken(token).GetStringAsync();
                var parsed = JObject.Parse(json);
                string messageId = parsed["value"]?.FirstOrDefault()?["id"]?.ToString();

                // An id that matches no message is skipped silently.
                if (string.IsNullOrEmpty(messageId))
                {
                    continue;
                }

                Url url = GraphBaseUrl.AppendPathSegments("users", Settings.SmtpUsername, "messages", messageId);
                var body = new { isRead = true };

                _ = await url.WithOAuthBearerToken(token).PatchJsonAsync(body);
            }
        }

        /// <summary>
        /// Builds the $filter for the incoming-message query.
        /// </summary>
        private static string BuildGraphFilter(IncomingEmailQuery query)
        {
            var clauses = new List<string>();

            if (query is { DeliveredAfterUtc: not null })
            {
                // Graph requires the ISO-8601 "Z" suffix in OData datetimeoffset literals.
                string date = query.DeliveredAfterUtc.Value.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                clauses.Add($"receivedDateTime ge {date}");
            }

            if (query is { UnreadOnly: true })
            {
                clauses.Add("isRead eq false");
            }

            // With no clauses this gives an empty string, and the caller then leaves out $filter.
            return string.Join(" and ", clauses);
        }

        /// <summary>
        /// Sets the tenant configuration carried in the stored token, then has the provider
        /// parse, reuse or refresh it and hand back the settings to store again.
        /// </summary>
        private async Task<string> AcquireGraphTokenAsync()
        {
            string storedToken = Settings.SmtpAuthorizationToken;

            _microsoft365AuthorizationProvider.SetConfiguration(storedToken);
            Microsoft365TokenResult tokenResult = await _microsoft365AuthorizationProvider.GetGraphAccessToken();

            if (tokenResult.Refreshed)
            {
                // The credentials came from the serialized stored token, so the refresh has to
                // land there.
                await _refreshUserSmtpTokenService.RefreshUserSmtpSerializedToken(
                    JsonConvert.SerializeObject(_microsoft365AuthorizationProvider.GetUserData()),
                    Settings.SmtpUsername,
                    storedToken);
            }

            return tokenResult.AccessToken;
        }
    }
}
