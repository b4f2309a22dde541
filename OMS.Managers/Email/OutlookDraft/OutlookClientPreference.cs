using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;

namespace OMS.Managers.Email.OutlookDraft;

/// <summary>
///     Reads the saved Outlook-client preference (stored under FormKey/ContentKey), falling back to
///     Classic when nothing is saved or the value is unrecognised.
/// </summary>
public static class OutlookClientPreference
{
    /// <summary>
    ///     The settings form key under which the preference is stored.
    /// </summary>
    public const string FormKey = "order-send-email-modal";

    /// <summary>
    ///     The Content property, named after OutlookClient, that holds the preference.
    /// </summary>
    public const string ContentKey = "OutlookClient";

    /// <summary>
    /// Null content, a missing key, a null value, an unknown name and NotSpecified all yield
    /// Classic, so callers always get a concrete client.
    /// </summary>
    public static OutlookClient Resolve(IDictionary<string, object?>? content)
    {
        if (content == null || !content.TryGetValue(ContentKey, out var raw) || raw == null)
        {
            return OutlookClient.Classic;
        }

        var value = raw.ToString()!;
        // The name check is needed because Enum.TryParse also accepts numeric strings such as "5",
        // which would give values outside the named members.
        var valid = Enum.GetNames(typeof(OutlookClient)).Any(name => string.Equals(name, value, StringComparison.OrdinalIgnoreCase));
        if (valid && Enum.TryParse(value, true, out OutlookClient client) && client != OutlookClient.None)
        {
            return client;
        }

        return OutlookClient.Classic;
    }
}
