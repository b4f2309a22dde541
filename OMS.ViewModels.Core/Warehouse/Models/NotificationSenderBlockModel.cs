using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using OMS.Domain.Base;
using OMS.Models.Shared.Settings.Helpers;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.ViewModels.Core.Warehouse.Models
{
    /// <summary>
    /// Editable sender settings for one warehouse notification event; the user id is only kept
    /// while the mode is User.
    /// </summary>
    public class NotificationSenderBlockModel : SimpleNotifyModel
    {
        private OutgoingEmailSendFromMode _sendFromMode;
        private long? _sendFromUserId;
        private System.Collections.ObjectModel.ObservableCollection<string> _bccEmails;
        private IEnumerable<string> _linkedBccEmails;

        public NotificationSenderBlockModel()
        {
        }

        /// <summary>
        /// Constructs the block from existing resolved settings. If <paramref name="entry"/> is null
        /// (no per-event override), starts in <see cref="OutgoingEmailSendFromMode.Unset"/>
        /// with an empty BCC list.
        /// </summary>
        public NotificationSenderBlockModel(WarehouseNotificationEvent eventType, WarehouseNotificationSenderSettingDto? entry)
        {
            EventType = eventType;

            if (entry == null)
            {
                SendFromMode = OutgoingEmailSendFromMode.Unset;
                BccEmails = new System.Collections.ObjectModel.ObservableCollection<string>();
                return;
            }

            // Mode and user id are normalized together, so the stored user id can change the
            // resulting mode.
            SendFromMode = OutgoingEmailSenderHelper.NormalizeSendFromMode(entry.SendFromMode, entry.SendFromUserId);
            // A user id left over from another mode is dropped, so it cannot reach UpsertInto.
            SendFromUserId = SendFromMode == OutgoingEmailSendFromMode.User
                ? entry.SendFromUserId
                : null;
            BccEmails = new System.Collections.ObjectModel.ObservableCollection<string>(entry.BccEmails ?? new List<string>());
        }

        /// <summary>
        /// This overload leaves EventType null and BccEmails unset, so UpsertInto does nothing for
        /// such a block.
        /// </summary>
        public NotificationSenderBlockModel(OutgoingEmailSendFromMode? sendFromMode, long? sendFromUserId)
        {
            SendFromMode = OutgoingEmailSenderHelper.NormalizeSendFromMode(sendFromMode, sendFromUserId);
            SendFromUserId = SendFromMode == OutgoingEmailSendFromMode.User
                ? sendFromUserId
                : null;
        }

        /// <summary>
        /// Builds the block from the first stored entry of the given rows (taking its event type);
        /// null when there is no entry.
        /// </summary>
        public static NotificationSenderBlockModel? CreateFromNotificationSendersList(IEnumerable<WarehouseNotificationSenderSettingDto>? entries)
        {
            var entry = entries?.FirstOrDefault();
            return entry == null ? null : new NotificationSenderBlockModel(entry.EventType, entry);
        }

        /// <summary>
        /// Loads a stored entry into this block, normalized as in the constructor taking an entry.
        /// </summary>
        public void FromNotificationSenderSetting(WarehouseNotificationSenderSettingDto entry)
        {
            EventType = entry.EventType;
            SendFromMode = OutgoingEmailSenderHelper.NormalizeSendFromMode(entry.SendFromMode, entry.SendFromUserId);
            SendFromUserId = SendFromMode == OutgoingEmailSendFromMode.User
                ? entry.SendFromUserId
                : null;
            BccEmails = new System.Collections.ObjectModel.ObservableCollection<string>(entry.BccEmails ?? new List<string>());
        }

        /// <summary>Mailboxes the sender can be picked from.</summary>
        public IEnumerable<AvailableSenderMailboxDto> AvailableMailboxes { get; set; }

        /// <summary>Event this block represents.</summary>
        public WarehouseNotificationEvent? EventType { get; set; }

        /// <summary>Selected sender mode.</summary>
        public OutgoingEmailSendFromMode SendFromMode
        {
            get => _sendFromMode;
            set
            {
                if (_sendFromMode == value)
                {
                    return;
                }

                _sendFromMode = value;
                OnPropertyChanged(nameof(SendFromMode));

                // Clearing the user here keeps HasMissingSpecificUser false outside specific-user
                // mode.
                if (value != OutgoingEmailSendFromMode.User)
                {
                    SendFromUserId = null;
                }

                // Both derived flags depend on the mode, so they are raised after it and after any
                // user reset.
                OnPropertyChanged(nameof(IsSpecificUserMode));
                OnPropertyChanged(nameof(HasMissingSpecificUser));
            }
        }

        /// <summary>
        /// User picked in the picker. Empty is a valid state until the user picks.
        /// </summary>
        public long? SendFromUserId
        {
            get => _sendFromUserId;
            set
            {
                if (_sendFromUserId == value)
                {
                    return;
                }

                _sendFromUserId = value;
                OnPropertyChanged(nameof(SendFromUserId));
                // Picking or clearing a user changes whether one is missing, so the flag is raised
                // too.
                OnPropertyChanged(nameof(HasMissingSpecificUser));
            }
        }

        /// <summary>True only when SendFromMode == User.</summary>
        public bool IsSpecificUserMode => SendFromMode == OutgoingEmailSendFromMode.User;

        /// <summary>True when a specific user is required but none is picked.</summary>
        public bool HasMissingSpecificUser => IsSpecificUserMode && SendFromUserId == null;

        /// <summary>Per-event BCC list.</summary>
        public System.Collections.ObjectModel.ObservableCollection<string> BccEmails
        {
            get => _bccEmails;
            set
            {
                // Only a different instance matters here; same-instance edits arrive through
                // CollectionChanged.
                if (ReferenceEquals(_bccEmails, value))
                {
                    return;
                }

                var oldList = _bccEmails;
                _bccEmails = value;
                OnPropertyChanged(nameof(BccEmails));
                // Unhooking the old list stops its later edits from raising change notices for
                // this block.
                if (oldList != null)
                {
                    oldList.CollectionChanged -= OnBccEmailsChanged;
                }
                if (value != null)
                {
                    // Edits inside the list raise BccEmails changed, so bindings see added or
                    // removed addresses.
                    value.CollectionChanged += OnBccEmailsChanged;
                }
            }
        }

        public IEnumerable<string> LinkedBccEmails
        {
            get => _linkedBccEmails;
            set
            {
                // A sequence with equal items counts as unchanged, so rebinding an equal list
                // raises nothing.
                if (_linkedBccEmails != null && value != null && _linkedBccEmails.SequenceEqual(value))
                {
                    return;
                }

                // Going from null to an empty sequence is ignored and the field stays null.
                if (_linkedBccEmails == null && value != null && !value.Any())
                {
                    return;
                }

                _linkedBccEmails = value;
                OnPropertyChanged(nameof(LinkedBccEmails));
            }
        }

        private void OnBccEmailsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(BccEmails));
        }

        /// <summary>
        /// Writes the block's current state into the supplied list (upsert by EventType).
        /// If no entry exists for the EventType, a new entry is appended. Otherwise the block fields
        /// overwrite the entry's fields. BccEmails is REPLACED, not appended.
        /// </summary>
        public void UpsertInto(IList<WarehouseNotificationSenderSettingDto> entries)
        {
            // A null or default event cannot be matched to a stored entry, so nothing is written.
            if (EventType == null || EventType == default(WarehouseNotificationEvent))
            {
                return;
            }

            var existing = entries.FirstOrDefault(x => x.EventType == EventType);
            if (existing == null)
            {
                // With no entry for this event, one is added; otherwise the first match is
                // overwritten.
                existing = new WarehouseNotificationSenderSettingDto { EventType = EventType.Value };
                entries.Add(existing);
            }

            existing.SendFromMode = SendFromMode;
            existing.SendFromUserId = SendFromMode == OutgoingEmailSendFromMode.User ? SendFromUserId : null;
            // A copy is stored, so later edits to the block's list do not alter the entry.
            existing.BccEmails = BccEmails?.ToList() ?? new List<string>();
        }
    }
}
