using OMS.Domain.Base;
using OMS.Models.Shared.Notification;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Settings.Notifications;

/// <summary>
/// One row in the role/channel grid: a single <see cref="TagNotificationRecipientRole"/> crossed with
/// the three channel toggles, all bound to the same <see cref="TagNotificationRuleDto"/> so editing a
/// toggle mutates that source object.
/// </summary>
public class TagNotificationRoleChannelRowModel : SimpleNotifyModel
{
    private readonly TagNotificationRuleDto _rule;

    public TagNotificationRoleChannelRowModel(TagNotificationRuleDto rule, TagNotificationRecipientRole role)
    {
        _rule = rule;
        Role = role;
    }

    public TagNotificationRecipientRole Role { get; }

    public string RoleName => Role.GetEnumName();

    public bool InApp
    {
        // Each toggle reads straight from the rule's role mask, so every row built on one rule
        // shares one state and needs no copy to sync.
        get => Has(_rule.InAppRoles);
        set
        {
            _rule.InAppRoles = Apply(_rule.InAppRoles, value);
            OnPropertyChanged(nameof(InApp));
        }
    }

    public bool Email
    {
        get => Has(_rule.EmailRoles);
        set
        {
            _rule.EmailRoles = Apply(_rule.EmailRoles, value);
            OnPropertyChanged(nameof(Email));
        }
    }

    public bool Sms
    {
        get => Has(_rule.SmsRoles);
        set
        {
            _rule.SmsRoles = Apply(_rule.SmsRoles, value);
            OnPropertyChanged(nameof(Sms));
        }
    }

    /// <summary>
    /// Checks that every bit of Role is set, not just some, so a combined role value counts only
    /// when all of its parts are present.
    /// </summary>
    private bool Has(TagNotificationRecipientRole roles) => (roles & Role) == Role;

    /// <summary>
    /// Sets or clears only this row's bits, so the other roles' rows that share the same mask are
    /// left as they were.
    /// </summary>
    private TagNotificationRecipientRole Apply(TagNotificationRecipientRole roles, bool selected) => selected ? roles | Role : roles & ~Role;
}
