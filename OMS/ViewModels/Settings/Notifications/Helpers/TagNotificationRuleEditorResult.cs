/*
 * Commits an editor's working rule into a rule list. In add mode the working rule instance itself
 * is appended. Otherwise its fields are copied into the list entry that is the very same object as
 * the editor's original rule. The return value reports whether the list was changed.
 */
using OMS.Models.Shared.Notification;

namespace OMS.ViewModels.Settings.Notifications.Helpers;

public class TagNotificationRuleEditorResult
{
    /// <summary>
    /// Fails without touching the list when the editor, its working rule or the list is null, or
    /// when CanSave is false.
    /// </summary>
    public bool Apply(TagNotificationRuleEditModel editor, IList<TagNotificationRuleDto> rules)
    {
        if (editor?.WorkingRule == null || rules == null || !editor.CanSave)
            return false;

        if (editor.IsAdd)
        {
            rules.Add(editor.WorkingRule);
            return true;
        }

        return ApplyEdit(editor, rules);
    }

    private bool ApplyEdit(TagNotificationRuleEditModel editor, IList<TagNotificationRuleDto> rules)
    {
        // Matching is by reference, so a value-equal copy of the original is not found and the
        // edit returns false.
        var target = rules.FirstOrDefault(x => ReferenceEquals(x, editor.OriginalRule));
        if (target == null)
            return false;

        CopyInto(editor.WorkingRule, target);
        return true;
    }

    private void CopyInto(TagNotificationRuleDto source, TagNotificationRuleDto target)
    {
        target.DocumentType = source.DocumentType;
        target.DocumentTagId = source.DocumentTagId;
        target.EventType = source.EventType;
        target.Enabled = source.Enabled;
        target.InAppEnabled = source.InAppEnabled;
        target.EmailEnabled = source.EmailEnabled;
        target.SmsEnabled = source.SmsEnabled;
        target.PopupTemplateId = source.PopupTemplateId;
        target.EmailTemplateId = source.EmailTemplateId;
        target.SmsTemplateId = source.SmsTemplateId;
        target.InAppRoles = source.InAppRoles;
        target.EmailRoles = source.EmailRoles;
        target.SmsRoles = source.SmsRoles;
        // The list properties get fresh lists, so the target shares no list instance with the
        // working rule, and null becomes empty. The role values are assigned directly.
        target.UserChannels = source.UserChannels?.ToList() ?? new List<WorkflowEventUserChannelDto>();
        target.ExternalEmails = source.ExternalEmails?.ToList() ?? new List<ExternalRecipientDto>();
        target.ExternalPhones = source.ExternalPhones?.ToList() ?? new List<ExternalRecipientDto>();
    }
}
