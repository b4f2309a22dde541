/*
 * Row models for notification settings: an external recipient address with a short-pick flag, plus
 * external-email and user rows that each hold an update frequency and announce it only when it
 * changes.
 */
using MireDex.Client.ViewModels;
using OMS.Domain.Base;
using OMS.Shared.Common.Enums.Notifications;

namespace OMS.ViewModels.Settings.Notifications
{
    public class ExternalRecipientModel : NotificationObject
    {
        private string _address;
        private bool _onlyIfShortPicked;

        public string Address { get => _address; set => SetProperty(ref _address, value); }
        public bool OnlyIfShortPicked { get => _onlyIfShortPicked; set => SetProperty(ref _onlyIfShortPicked, value); }
    }

    public class CustomerOrderUpdatesExternalEmailRowModel : SimpleNotifyModel
    {
        private CustomerOrderUpdatesFrequency _frequency;

        /// <summary>
        /// A plain auto-property, so assigning Email raises no change notice; only Frequency does.
        /// </summary>
        public string Email { get; set; }

        public CustomerOrderUpdatesFrequency Frequency
        {
            get => _frequency;
            set
            {
                // Assigning the current value returns early, so bound views get no redundant
                // notice.
                if (_frequency == value) return;
                _frequency = value;
                OnPropertyChanged(nameof(Frequency));
            }
        }
    }

    public class CustomerOrderUpdatesRecipientRowModel : SimpleNotifyModel
    {
        private CustomerOrderUpdatesFrequency _frequency;

        public long UserId { get; set; }

        public string UserName { get; set; }

        public string UserEmail { get; set; }
        
        /// <summary>
        /// Null, empty or whitespace-only addresses all yield false.
        /// </summary>
        public bool HasEmail => !string.IsNullOrWhiteSpace(UserEmail);
        
        public CustomerOrderUpdatesFrequency Frequency
        {
            get => _frequency;
            set
            {
                // Same early return as the external row.
                if (_frequency == value) return;
                _frequency = value;
                OnPropertyChanged(nameof(Frequency));
            }
        }
    }
}
