/*
 * Holds one carrier for a row in a sales representative's carrier history and raises a change
 * notification on every assignment to Carrier, even when the value is the same.
 */
using OMS.Models.Shared.Dictionaries.Carrier;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Dictionary.SalesRepresentative.Models
{
    public class SalesRepCarrierHistoryRowViewModel : NotificationObject
    {
        private CarrierDto _carrier;

        public CarrierDto Carrier
        {
            get => _carrier;
            set
            {
                _carrier = value;
                RaisePropertyChanged(() => Carrier);
            }
        }
    }
}
