using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Pure helpers for pick-order workflow action attachment & shortcut compatibility.
/// No DI / context dependencies — safe to call from anywhere.
/// </summary>
public static class PickOrderWorkflowSettingsHelper
{
    /// <summary>Shortcut types backed by EmailLogService for non-Email channels.</summary>
    private static readonly HashSet<EmailShortcutType> WorkflowSupportedShortcutTypes = new()
    {
        EmailShortcutType.PCNumber,
        EmailShortcutType.CustomerDisplayName,
        EmailShortcutType.CustomerPhone,
        EmailShortcutType.SHONumber,
        EmailShortcutType.SONumber,
        EmailShortcutType.Store,
        EmailShortcutType.Picker,
        EmailShortcutType.PickDate,
        EmailShortcutType.RequestedShipDate,
        EmailShortcutType.Note,
        EmailShortcutType.UserName,
        EmailShortcutType.AssignedUser,
    };

    /// <summary>Compatibility helper used by the multi-select dropdown to filter the shortcut
    /// list per-channel AND per-event. PickDetails is Email-only and not meaningful for Checker
    /// or Assignment-style events (no item context).</summary>
    public static bool IsWorkflowSupportedShortcut(
        EmailShortcutType type,
        EmailTemplateType channel,
        UserNotificationCategory? eventType = null)
    {
        // PDF attachments are only possible on the Email channel, whatever the event.
        if (type == EmailShortcutType.PdfAttachment)
        {
            return channel == EmailTemplateType.Email;
        }

        if (type == EmailShortcutType.PickDetails)
        {
            if (channel != EmailTemplateType.Email)
            {
                return false;
            }

            // With no event given, PickDetails counts as supported so the Email list can show it
            // before an event is chosen.
            return !eventType.HasValue || SupportsPickDetails(eventType.Value);
        }

        // Any other shortcut is allowed only if listed in the set, regardless of channel or event.
        return WorkflowSupportedShortcutTypes.Contains(type);
    }

    /// <summary>Assignment events have no "pick" context, so PickDetails doesn't apply.</summary>
    public static bool SupportsPickDetails(UserNotificationCategory eventType)
        => eventType != UserNotificationCategory.PickOrderPickAssignment
           && eventType != UserNotificationCategory.PickOrderCheckAssignment
           && eventType != UserNotificationCategory.PickOrderStartedPicking
           && eventType != UserNotificationCategory.PickOrderStartedChecking;

    /// <summary>Event types that have category-style rows in PrefcAction (the SQL every-event
    /// transaction picks at runtime).</summary>
    public static IList<(UserNotificationCategory category, string label, bool isCheckerEvent)> GetConfigurableEvents()
    {
        // A new list is built on every call, so callers may change it without affecting later
        // calls.
        return new List<(UserNotificationCategory, string, bool)>
        {
            (UserNotificationCategory.PickOrderPickAssignment, "Pick Assignment", false),
            (UserNotificationCategory.PickOrderCheckAssignment, "Check Assignment", true),
            (UserNotificationCategory.PickOrderStartedPicking, "Started Picking", false),
            (UserNotificationCategory.PickOrderStartedChecking, "Started Checking", true),
            (UserNotificationCategory.PickOrderPickPaused, "Pick Order Paused", false),
            (UserNotificationCategory.PickOrderCheckingPaused, "Checking Paused", true),
            (UserNotificationCategory.PickOrderPickCompletedSentToCheck, "Pick Completed & Sent to Checker", true),
            (UserNotificationCategory.PickOrderSentBackToPicker, "Returned to Picker", true),
            (UserNotificationCategory.PickOrderPickCompleted, "Pick Completed", false),
            (UserNotificationCategory.PickOrderPickCompletedVerified, "Pick Completed & Verified", true),
        };
    }

    /// <summary>Every event category has a PrefcAction row (Pick or Check variant).
    /// Assignment events are user-anchored and don't have column-based picker variants.</summary>
    public static bool SupportsNotifyAssigned(UserNotificationCategory eventType) => true;

    /// <summary>Only the terminal events carry the word-set columns the SQL views consume.</summary>
    public static bool SupportsOnlyIfShortPicked(UserNotificationCategory eventType) => eventType is
        UserNotificationCategory.PickOrderPickCompletedSentToCheck
        or UserNotificationCategory.PickOrderPickCompleted
        or UserNotificationCategory.PickOrderPickCompletedVerified;

    /// <summary>FulfillmentSummary word-sets only exist where the last pick's word column
    /// survives into EmailLog_v2 (Completed terminals). Email-only — the SMS sproc has nothing
    /// to iterate over.</summary>
    public static bool SupportsFulfillmentSummary(UserNotificationCategory eventType) => eventType is
        UserNotificationCategory.PickOrderPickCompletedSentToCheck
        or UserNotificationCategory.PickOrderPickCompleted
        or UserNotificationCategory.PickOrderPickCompletedVerified;

    /// <summary>
    /// The checker flag here matches the third value of the GetConfigurableEvents tuples, so both
    /// must change together.
    /// </summary>
    public static bool IsCheckerEvent(UserNotificationCategory eventType) => eventType is
        UserNotificationCategory.PickOrderCheckAssignment
        or UserNotificationCategory.PickOrderStartedChecking
        or UserNotificationCategory.PickOrderCheckingPaused
        or UserNotificationCategory.PickOrderPickCompletedSentToCheck
        or UserNotificationCategory.PickOrderSentBackToPicker
        or UserNotificationCategory.PickOrderPickCompletedVerified;
}
