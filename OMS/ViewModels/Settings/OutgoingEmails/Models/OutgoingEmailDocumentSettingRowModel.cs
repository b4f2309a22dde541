using System.Collections.ObjectModel;
using System.Collections.Specialized;
using MireDex.Client.ViewModels;
using OMS.Domain.Base;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.Helpers;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.ViewModels.Settings.OutgoingEmails.Models;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
///     View-model wrapper around an outgoing-email document setting. Exposes the underlying
///     OutgoingEmailDocumentSettingDto (Model) along with computed summary text and a live
///     list of Bcc recipients.
///     The collection-changed handler keeps the model in sync automatically - callers do
///     not need to manually push Bcc changes back to the model before save.
/// </summary>
public partial class OutgoingEmailDocumentSettingRowModel : NotificationObject<OutgoingEmailDocumentSettingDto>
{
    /// <summary>
    /// Backing list for BccEmails. OnBccEmailsChanged copies its contents into Model.BccEmails.
    /// </summary>
    private ObservableCollection<string> _bccEmails;

    private WeakReferenceEx<CompanySettingsEditViewModel> _parentViewModel;

    /// <summary>
    ///     Weak reference back to the parent CompanySettingsEditViewModel. Used to resolve the
    ///     chosen SenderMailbox address for the From preview and to raise CanExecute on save.
    ///     Wrapped in WeakReferenceEx so stale popup rows after a settings reload can never pin
    ///     the prior parent alive.
    /// </summary>
    public CompanySettingsEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        // Assigning null still wraps it. The getter then returns null, and every ParentViewModel?.
        // call below quietly does nothing.
        set => _parentViewModel = new WeakReferenceEx<CompanySettingsEditViewModel>(value);
    }

    /// <summary>Mapped <see cref="BusinessObjectType"/> - used as the row's identity in the grid.</summary>
    public BusinessObjectType DocumentType { get; set; }

    /// <summary>Pre-formatted, user-friendly name shown in the Document column.</summary>
    public string DisplayName { get; set; }

    /// <summary>Bidirectional bind to the <see cref="OutgoingEmailSendFromMode"/> enum on the model.</summary>
    public OutgoingEmailSendFromMode SendFromMode
    {
        get => Model.SendFromMode;
        set
        {
            // SetProperty returns true only on an actual change, so clearing the user and raising
            // notifications never happen for a repeated value.
            if (SetProperty(() => SendFromMode, () => Model.SendFromMode, Model, value))
            {
                // Mode changes wipe any leftover specific-user selection automatically - so
                // flipping back to CompanyFixed never carries a stale UserId forward.
                if (value != OutgoingEmailSendFromMode.User)
                    SendFromUserId = null;

                RaiseComputedPropertiesChanged();
                // The parent's save command depends on the state of the rows, so its CanExecute is
                // re-queried after every change.
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>Bidirectional bind to the chosen sender on the model. Only meaningful when <see cref="SendFromMode"/> is User.</summary>
    public long? SendFromUserId
    {
        get => Model.SendFromUserId;
        set
        {
            if (SetProperty(() => SendFromUserId, () => Model.SendFromUserId, Model, value))
            {
                RaiseComputedPropertiesChanged();
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>Whether the user can re-pick the sender when auto-emailing a new transaction.</summary>
    public bool AllowUserToChangeSender
    {
        get => Model.AllowUserToChangeSender;
        set
        {
            if (SetProperty(() => AllowUserToChangeSender, () => Model.AllowUserToChangeSender, Model, value))
                RaiseComputedPropertiesChanged();
        }
    }

    /// <summary>Whether the user is allowed to edit the Bcc list when auto-emailing a new transaction.</summary>
    public bool AllowUserToChangeBcc
    {
        get => Model.AllowUserToChangeBcc;
        set
        {
            if (SetProperty(() => AllowUserToChangeBcc, () => Model.AllowUserToChangeBcc, Model, value))
                RaiseComputedPropertiesChanged();
        }
    }

    /// <summary>True when <see cref="SendFromMode"/> is User - drives the per-row inline picker visibility.</summary>
    public bool IsSpecificUserMode => SendFromMode == OutgoingEmailSendFromMode.User;

    /// <summary>
    ///     True when the sender mode isn't Inactive - drives whether the Allow-user-to-change-sender
    ///     toggle is enabled. The toggle has no meaning for an Inactive row (no auto-send fires),
    ///     so we gray it out and let <see cref="SenderToggleHelp"/> explain why.
    /// </summary>
    public bool IsSenderToggleEnabled => SendFromMode != OutgoingEmailSendFromMode.Inactive;

    /// <summary>Popup title formatted with the display name.</summary>
    public string DetailTitle => string.Format(Dictionary.l_outgoingEmailDetailTitle, DisplayName);

    /// <summary>"Outgoing emails for &lt;email type lower-cased&gt;" - used as the left column header above the editor controls.</summary>
    public string DetailSubtitle => string.Format(Dictionary.l_outgoingEmailDetailSubtitle, DisplayName?.ToLowerInvariant());

    /// <summary>True when User mode is active but no user is selected - drives the red placeholder in the popup.</summary>
    public bool HasMissingSpecificUser => IsSpecificUserMode && !SendFromUserId.HasValue;

    /// <summary>
    ///     True when the picked specific-user mailbox state is <see cref="SenderMailboxStatus.NotAuthenticated"/>.
    /// </summary>
    public bool IsSelectedMailboxNotAuthenticated
    {
        get
        {
            // A missing parent, a null mailbox list or no matching user all give false, never
            // NotAuthenticated.
            var availableSenderMailboxes = ParentViewModel?.AvailableMailboxes;

            var matched = availableSenderMailboxes?.FirstOrDefault(m => m.UserId == SendFromUserId);

            return matched?.Status == SenderMailboxStatus.NotAuthenticated;
        }
    }

    /// <summary>
    ///     Live list of Bcc recipient addresses. Add/Remove pass through to the model
    ///     via <see cref="OnBccEmailsChanged"/>.
    /// </summary>
    public ObservableCollection<string> BccEmails
    {
        get => _bccEmails;
        set
        {
            SetProperty(ref _bccEmails, value);
            if (value != null) value.CollectionChanged += OnBccEmailsChanged;
        }
    }

    /// <summary>Whether the underlying setting is configured, as decided by OutgoingEmailSenderHelper.</summary>
    public bool IsConfigured => OutgoingEmailSenderHelper.IsConfigured(Model);

    /// <summary>Whether the underlying setting is locked for end users, as decided by OutgoingEmailSenderHelper.</summary>
    public bool IsLocked => OutgoingEmailSenderHelper.IsLocked(Model);

    /// <summary>
    ///     One-line summary shown in the read-only outgoing emails grid: the sender address
    ///     with the Bcc count, or a "Sender not set" text.
    /// </summary>
    public string Summary
    {
        get
        {
            // An unconfigured row always shows "Sender not set", whatever its Bcc list or lock
            // state.
            if (!IsConfigured) return Dictionary.l_senderNotSet;

            var resolvedSender = ResolveSenderAddress();

            // Only company-fixed mode falls back to the generic mailbox label. In the other modes
            // a blank address becomes null, and the Bcc/lock branch below handles it.
            if (string.IsNullOrWhiteSpace(resolvedSender))
                resolvedSender = SendFromMode == OutgoingEmailSendFromMode.CompanyMailbox
                    ? Dictionary.l_companyMailbox
                    : null;

            // A null collection counts as zero Bcc recipients.
            var normalBccCount = BccEmails?.Count ?? 0;

            // With no sender: three Bcc addresses give the Bcc-only text, and none gives the
            // locked text or "Sender not set".
            if (resolvedSender == null)
            {
                if (normalBccCount > 0)
                    return string.Format(Dictionary.l_outgoingEmailSummaryBcc, normalBccCount);

                return IsLocked ? Dictionary.l_outgoingEmailSummaryBccLocked : Dictionary.l_senderNotSet;
            }

            // With a sender and two Bcc addresses, the sender text is combined with the Bcc count
            // text. With none, only the sender is shown.
            return normalBccCount > 0
                ? string.Format(Dictionary.l_outgoingEmailRowSummary, resolvedSender,
                    string.Format(Dictionary.l_outgoingEmailSummaryBcc, normalBccCount))
                : resolvedSender;
        }
    }

    /// <summary>
    ///     Live read of the parent EmailSettings entry's AutoBcc. Goes through
    ///     <c>CompanySettingsAutoCopyExtensions.GetAutoBccEmail</c> on every access so that
    ///     a save / discard / settings-reload on the parent immediately produces a fresh
    ///     value. Null when the parent settings have not loaded yet.
    /// </summary>
    public string AutoBccEmail => ParentViewModel?.Model is { } parent
        ? parent.GetAutoBccEmail(DocumentType)
        : null;

    /// <summary>Help text under the read-only auto-copied-to field.</summary>
    public string AutoBccHelp => string.Format(Dictionary.l_existingAutoBccHelp, DisplayName?.ToLowerInvariant());

    /// <summary>Help text underneath the Allow-user-to-change-sender toggle.</summary>
    public string SenderToggleHelp
    {
        get
        {
            // The checks run in this order: an inactive row first, then an unlocked sender, and
            // only then is an address resolved.
            if (!IsSenderToggleEnabled)
                return Dictionary.l_senderToggleHelpDisabled;

            if (AllowUserToChangeSender)
                return Dictionary.l_senderToggleHelpUnlocked;

            var senderAddress = ResolveSenderAddress();

            // A blank resolved address falls back to the company mailbox label in any mode.
            return string.Format(Dictionary.l_senderToggleHelpLocked,
                string.IsNullOrWhiteSpace(senderAddress) ? Dictionary.l_companyMailbox : senderAddress);
        }
    }

    /// <summary>Help text underneath the Allow-user-to-change-Bcc toggle.</summary>
    public string BccToggleHelp => AllowUserToChangeBcc
        ? Dictionary.l_bccToggleHelpUnlocked
        : Dictionary.l_bccToggleHelpLocked;

    /// <summary>
    ///     One-line From summary used in the popup subtitle, so the popup answers
    ///     "who will this email come from?" at a glance regardless of mode.
    /// </summary>
    public string FromPreview
    {
        get
        {
            // Inactive mode shows the unset preview even when a sender could be resolved.
            if (!IsConfigured || SendFromMode == OutgoingEmailSendFromMode.Inactive)
                return Dictionary.l_outgoingEmailFromPreviewUnset;

            var address = ResolveSenderAddress();

            if (string.IsNullOrWhiteSpace(address))
                return SendFromMode == OutgoingEmailSendFromMode.CompanyMailbox
                    ? Dictionary.l_companyMailbox
                    : Dictionary.l_outgoingEmailFromPreviewUnset;

            return AllowUserToChangeSender
                ? string.Format(Dictionary.l_outgoingEmailFromPreviewUnlocked, address)
                : string.Format(Dictionary.l_outgoingEmailFromPreviewLocked, address);
        }
    }

    /// <summary>
    ///     One-line Bcc summary beside FromPreview: the number of Bcc recipients, worded by whether
    ///     the user may change the list.
    /// </summary>
    public string BccPreview
    {
        get
        {
            var count = BccEmails?.Count ?? 0;

            if (count == 1)
                return AllowUserToChangeBcc
                    ? Dictionary.l_outgoingEmailBccPreviewEditableSingular
                    : Dictionary.l_outgoingEmailBccPreviewLockedSingular;

            return AllowUserToChangeBcc
                ? string.Format(Dictionary.l_outgoingEmailBccPreviewEditable, count)
                : string.Format(Dictionary.l_outgoingEmailBccPreviewLocked, count);
        }
    }

    /// <summary>Keeps the model's underlying List&lt;string&gt; in sync with the row's observable Bcc collection.</summary>
    private void OnBccEmailsChanged(object _, NotifyCollectionChangedEventArgs e)
    {
        // Replaces the model list with a fresh copy on every add, remove or reset. A null
        // collection sets the model list to null.
        Model.BccEmails = BccEmails?.ToList();
        RaiseComputedPropertiesChanged();
    }

    /// <summary>
    ///     Resolves the From address shown in Summary / FromPreview. In CompanyFixedMailbox mode
    ///     that's the company-level smtp username; otherwise it's the smtp username of the parent's
    ///     available mailbox that belongs to the selected user.
    /// </summary>
    private string ResolveSenderAddress()
    {
        // Company-fixed mode reads the parent's SmtpUsername and never looks at SendFromUserId.
        if (SendFromMode == OutgoingEmailSendFromMode.CompanyMailbox)
            return ParentViewModel?.Model?.SmtpUsername;

        var availableSenderMailboxes = ParentViewModel?.AvailableMailboxes;

        if (availableSenderMailboxes == null)
            return null;

        // Gives null when no mailbox belongs to the selected user.
        return availableSenderMailboxes.FirstOrDefault(m => m.UserId == SendFromUserId)?.SmtpUsername;
    }

    /// <summary>Re-raises every property whose Getter depends on the underlying model state.</summary>
    private void RaiseComputedPropertiesChanged()
    {
        // Any new getter that reads model state has to be raised here. Otherwise the bindings keep
        // showing the old text after an edit.
        RaisePropertyChanged(() => IsConfigured);
        RaisePropertyChanged(() => IsLocked);
        RaisePropertyChanged(() => Summary);

        RaisePropertyChanged(() => IsSpecificUserMode);
        RaisePropertyChanged(() => IsSenderToggleEnabled);
        RaisePropertyChanged(() => HasMissingSpecificUser);
        RaisePropertyChanged(() => IsSelectedMailboxNotAuthenticated);

        RaisePropertyChanged(() => FromPreview);
        RaisePropertyChanged(() => BccPreview);
        RaisePropertyChanged(() => SenderToggleHelp);
        RaisePropertyChanged(() => BccToggleHelp);
    }
}
