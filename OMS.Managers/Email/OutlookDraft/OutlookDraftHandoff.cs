using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared;
using OMS.Models.Shared.Auth;
using OMS.Models.Shared.Email;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils;

namespace OMS.Managers.Email.OutlookDraft;

/// <summary>
///     Orchestrates handing an Outlook draft to the helper: the web API prepares the message and stages
///     it, this polls until it is ready and mints a handoff code, then launches bradero:// to the
///     helper with everything encoded in the link.
///     Each failure gets a DISTINCT message so a diagnosis can see exactly where it broke.
/// </summary>
public class OutlookDraftHandoff
{
    /// <summary>
    /// With 500 ms between polls and a 2 minute limit, a draft is checked at most about 240 times.
    /// </summary>
    private static readonly TimeSpan DraftPollInterval = TimeSpan.FromMilliseconds(500);

    private static readonly TimeSpan DraftPollTimeout = TimeSpan.FromMinutes(2);

    private readonly IOutlookDraftHandoffGateway _gateway;
    private readonly IProtocolLauncher _protocolLauncher;
    private readonly IAppConfig _appConfig;
    private readonly LoggerFactory _loggerFactory;

    public OutlookDraftHandoff(IOutlookDraftHandoffGateway gateway, IProtocolLauncher protocolLauncher,
        IAppConfig appConfig, LoggerFactory loggerFactory)
    {
        _gateway = gateway;
        _protocolLauncher = protocolLauncher;
        _appConfig = appConfig;
        _loggerFactory = loggerFactory;
    }

    /// <summary>
    /// Never throws; any failure reading the setting is logged and Classic is used.
    /// </summary>
    public async Task<OutlookClient> ResolvePreferredClientAsync()
    {
        try
        {
            var settings = await _gateway.GetSettingsAsync(OutlookClientPreference.FormKey);
            // The cast fails at run time if Content is not a string-keyed dictionary; the catch
            // below then turns that into Classic.
            return OutlookClientPreference.Resolve((IDictionary<string, object?>?)settings?.Content);
        }
        catch (Exception ex)
        {
            _loggerFactory.Logger.Warn(ex, "Could not read the Outlook-client preference; defaulting to Classic.");
            return OutlookClient.Classic;
        }
    }

    /// <summary>
    ///     Whether the helper is installed/registered at all.
    /// </summary>
    public bool IsHelperAvailable()
    {
        return _protocolLauncher.IsHandlerRegistered();
    }

    /// <summary>
    ///     Prepares the draft then launches the helper; throws distinct messages for "no draft", "helper
    ///     not registered", "not signed in", and "launch failed" so callers can show a reason that
    ///     actually helps.
    /// </summary>
    public async Task LaunchAsync(IList<EmailModel> emails, OutlookClient client)
    {
        var preparation = await _gateway.PrepareDraftAsync(emails);
        // An empty Guid means the server gave no usable draft, so it is treated the same as a null
        // reply.
        if (preparation == null || preparation.Token == Guid.Empty)
        {
            throw new InvalidOperationException(Resources.Dictionary.m_outlookDraftPrepareFailed);
        }

        // The handoff code is minted only after the draft is ready, so it is never spent on a
        // draft that failed or expired.
        await WaitUntilReadyAsync(preparation.Token);

        CreateHandoffCodeResultModel handoff;
        try
        {
            handoff = await _gateway.CreateHandoffCodeAsync();
        }
        catch (Exception ex)
        {
            // Any failure here, including network errors, is shown to the user as not authorised;
            // the original error is kept as the inner exception.
            throw new InvalidOperationException(Resources.Dictionary.m_outlookDraftHelperNotAuthorized, ex);
        }

        if (string.IsNullOrWhiteSpace(handoff?.Code))
        {
            throw new InvalidOperationException(Resources.Dictionary.m_outlookDraftHelperNotAuthorized);
        }

        var url = OutlookDraftHandoffUrl.Build(_appConfig.BaseWebPortalUrl, client, handoff.Code, preparation.Token);
        // The registration is checked again just before launch because the helper can be removed
        // after IsHelperAvailable was called.
        var registered = _protocolLauncher.IsHandlerRegistered();
        _loggerFactory.Logger.Info("Outlook draft handoff: client={0} handlerRegistered={1}", client, registered);
        if (!registered)
        {
            // Helper problems use their own exception type so callers can tell them apart from
            // draft-preparation failures.
            throw new OutlookDraftHelperUnavailableException(Resources.Dictionary.m_outlookDraftHelperNotRegistered);
        }

        try
        {
            _protocolLauncher.Launch(url);
        }
        catch (Exception ex)
        {
            throw new OutlookDraftHelperUnavailableException(Resources.Dictionary.m_outlookDraftHelperNotStarted, ex);
        }
    }

    private async Task WaitUntilReadyAsync(Guid token)
    {
        var deadline = DateTime.UtcNow.Add(DraftPollTimeout);
        while (true)
        {
            var status = await _gateway.GetDraftStatusAsync(token);
            // A null status or an unlisted state falls through and is polled again until the
            // deadline.
            switch (status?.State)
            {
                case OutlookDraftState.PendingHelper:
                case OutlookDraftState.HelperHandoffCreated:
                    return;
                case OutlookDraftState.Failed:
                    // The server's own reason is shown when there is one; otherwise a generic
                    // preparation failure is shown.
                    throw new InvalidOperationException(string.IsNullOrWhiteSpace(status.FailedReason)
                        ? Resources.Dictionary.m_outlookDraftPrepareFailed
                        : status.FailedReason);
                case OutlookDraftState.Expired:
                    throw new InvalidOperationException(Resources.Dictionary.m_outlookDraftExpired);
            }

            // The deadline is checked after each status call, so one last status is still read
            // even when the limit has already passed.
            if (DateTime.UtcNow >= deadline)
            {
                throw new InvalidOperationException(Resources.Dictionary.m_outlookDraftPrepareTimedOut);
            }

            await Task.Delay(DraftPollInterval);
        }
    }
}
