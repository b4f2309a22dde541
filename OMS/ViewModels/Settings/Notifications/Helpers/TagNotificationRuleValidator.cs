/*
 * Validates a tag notification rule and returns localized messages for every failure rather than
 * stopping at the first. Checks run in a fixed order: document type, tag and event first, then
 * roles against the document type, then channel templates and recipients, then duplicates. That is
 * the order the messages appear in. A duplicate means the same document type, tag and event. The
 * rule being edited is excluded by reference, so it never clashes with itself.
 */
using OMS.Models.Shared.Notification;
using OMS.Resources;
using OMS.Shared.Common.Enums.Notifications;

namespace OMS.ViewModels.Settings.Notifications.Helpers;
using Dictionary = OMS.Resources.Dictionary;

public class TagNotificationRuleValidator
{
    /// <summary>
    /// A null candidate yields one message and skips every other check. A null existingRules is
    /// accepted and simply finds no duplicate.
    /// </summary>
    public IList<string> Validate(
        TagNotificationRuleDto candidate,
        IEnumerable<TagNotificationRuleDto> existingRules,
        TagNotificationRuleDto originalRule = null)
    {
        var errors = new List<string>();
        if (candidate == null)
        {
            errors.Add(Dictionary.v_tagNotificationNoRuleToValidate);
            return errors;
        }

        ValidateIdentity(candidate, errors);
        ValidateSupportedRoles(candidate, errors);
        ValidateChannels(candidate, errors);
        ValidateDuplicate(candidate, existingRules, originalRule, errors);

        return errors;
    }

    public bool IsValid(TagNotificationRuleDto candidate, IEnumerable<TagNotificationRuleDto> existingRules, TagNotificationRuleDto originalRule = null)
    {
        return Validate(candidate, existingRules, originalRule).Count == 0;
    }

    /// <summary>
    /// With no originalRule nothing is excluded, since ReferenceEquals with null is false for every
    /// non-null existing rule.
    /// </summary>
    public bool IsDuplicate(TagNotificationRuleDto candidate, IEnumerable<TagNotificationRuleDto> existingRules, TagNotificationRuleDto originalRule = null)
    {
        if (candidate == null || existingRules == null)
            return false;

        return existingRules.Any(existing => existing != null
            && !ReferenceEquals(existing, originalRule)
            && existing.DocumentType == candidate.DocumentType
            && existing.DocumentTagId == candidate.DocumentTagId
            && existing.EventType == candidate.EventType);
    }

    /// <summary>
    /// Masks each channel's role flags in place. A flag the document type does not support is
    /// cleared, and the rest survive, so ValidateSupportedRoles then passes.
    /// </summary>
    public void SanitizeUnsupportedRoles(TagNotificationRuleDto rule)
    {
        if (rule == null)
            return;

        var supported = TagNotificationSupportedDocumentTypes.SupportedRoles(rule.DocumentType);
        rule.InAppRoles &= supported;
        rule.EmailRoles &= supported;
        rule.SmsRoles &= supported;
    }

    private void ValidateIdentity(TagNotificationRuleDto candidate, IList<string> errors)
    {
        if (!TagNotificationSupportedDocumentTypes.IsSupported(candidate.DocumentType))
            errors.Add(Dictionary.v_tagNotificationSelectDocumentType);

        // Zero or a negative id counts as no tag chosen.
        if (candidate.DocumentTagId <= 0)
            errors.Add(Dictionary.v_tagNotificationSelectTag);

        // Only the tag-assigned event is accepted.
        if (candidate.EventType != TagNotificationEventType.TagAssigned)
            errors.Add(Dictionary.v_tagNotificationEventNotSupported);
    }

    private void ValidateSupportedRoles(TagNotificationRuleDto candidate, IList<string> errors)
    {
        var supported = TagNotificationSupportedDocumentTypes.SupportedRoles(candidate.DocumentType);
        // Roles are unioned across all three channels whether enabled or not, so an unsupported
        // role on a disabled channel still fails.
        var selected = candidate.InAppRoles | candidate.EmailRoles | candidate.SmsRoles;

        // Any bit left after masking out the supported roles means at least one unsupported role.
        if ((selected & ~supported) != TagNotificationRecipientRole.None)
            errors.Add(Dictionary.v_tagNotificationRoleNotAvailableForDocumentType);
    }

    private void ValidateChannels(TagNotificationRuleDto candidate, IList<string> errors)
    {
        // Templates are required only for email and SMS; the popup template is not checked here.
        if (candidate.EmailEnabled && candidate.EmailTemplateId == null)
            errors.Add(Dictionary.v_tagNotificationSelectEmailTemplate);

        if (candidate.SmsEnabled && candidate.SmsTemplateId == null)
            errors.Add(Dictionary.v_tagNotificationSelectSmsTemplate);

        // At least one enabled channel must reach someone. With every channel disabled this always
        // fails.
        if (!HasDeliverablePath(candidate))
            errors.Add(Dictionary.v_tagNotificationNoRecipientOnEnabledChannel);
    }

    private bool HasDeliverablePath(TagNotificationRuleDto candidate)
    {
        return HasChannelRecipient(candidate, TagNotificationChannel.InApp)
            || HasChannelRecipient(candidate, TagNotificationChannel.Email)
            || HasChannelRecipient(candidate, TagNotificationChannel.Sms);
    }

    /// <summary>
    /// A disabled channel never counts, even with recipients. Otherwise the sources are checked in
    /// order: channel roles, then user rows with a positive UserId that opted into this channel,
    /// then external addresses. Email can use external emails and SMS can use external phones, but
    /// in-app has only roles and users.
    /// </summary>
    private bool HasChannelRecipient(TagNotificationRuleDto candidate, TagNotificationChannel channel)
    {
        if (!IsChannelEnabled(candidate, channel))
            return false;

        if (RolesFor(candidate, channel) != TagNotificationRecipientRole.None)
            return true;

        if (candidate.UserChannels?.Any(x => x != null && x.UserId > 0 && HasUserOptIn(x, channel)) == true)
            return true;

        if (channel == TagNotificationChannel.Email && HasAddress(candidate.ExternalEmails))
            return true;

        return channel == TagNotificationChannel.Sms && HasAddress(candidate.ExternalPhones);
    }

    private bool HasAddress(IList<ExternalRecipientDto> recipients)
    {
        // Null entries and blank or whitespace addresses do not count.
        return recipients?.Any(x => !string.IsNullOrWhiteSpace(x?.Address)) == true;
    }

    private bool IsChannelEnabled(TagNotificationRuleDto candidate, TagNotificationChannel channel)
    {
        return channel switch
        {
            TagNotificationChannel.InApp => candidate.InAppEnabled,
            TagNotificationChannel.Email => candidate.EmailEnabled,
            TagNotificationChannel.Sms => candidate.SmsEnabled,
            _ => false
        };
    }

    private TagNotificationRecipientRole RolesFor(TagNotificationRuleDto candidate, TagNotificationChannel channel)
    {
        return channel switch
        {
            TagNotificationChannel.InApp => candidate.InAppRoles,
            TagNotificationChannel.Email => candidate.EmailRoles,
            TagNotificationChannel.Sms => candidate.SmsRoles,
            _ => TagNotificationRecipientRole.None
        };
    }

    /// <summary>
    /// In-app delivery maps to the row's Popup flag.
    /// </summary>
    private bool HasUserOptIn(WorkflowEventUserChannelDto row, TagNotificationChannel channel)
    {
        return channel switch
        {
            TagNotificationChannel.InApp => row.Popup,
            TagNotificationChannel.Email => row.Email,
            TagNotificationChannel.Sms => row.Sms,
            _ => false
        };
    }

    private void ValidateDuplicate(
        TagNotificationRuleDto candidate,
        IEnumerable<TagNotificationRuleDto> existingRules,
        TagNotificationRuleDto originalRule,
        IList<string> errors)
    {
        if (IsDuplicate(candidate, existingRules, originalRule))
            errors.Add(Dictionary.v_tagNotificationRuleAlreadyExists);
    }
}
