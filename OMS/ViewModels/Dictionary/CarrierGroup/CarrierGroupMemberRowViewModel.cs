/*
 * Row view model holding one carrier and raising a change notification each time Carrier is
 * assigned, even with the same value.
 */
using OMS.Models.Shared.Dictionaries.Carrier;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Dictionary.CarrierGroup
{
    public class CarrierGroupMemberRowViewModel : NotificationObject
    {
        #region Properties

        private CarrierDto _carrier;

        public CarrierDto Carrier { get => _carrier; set { _carrier = value; RaisePropertyChanged(); } }

        #endregion
    }
}
