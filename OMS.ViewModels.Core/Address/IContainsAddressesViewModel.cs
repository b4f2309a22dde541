/*
 * Contract for a view model that holds addresses: switches for how ship-to addresses are named,
 * shown and required, a nullable id, and a shipping-address check.
 */
using OMS.Core.Base;
using System.Runtime.CompilerServices;

namespace OMS.ViewModels.Core.Address
{
    public interface IContainsAddressesViewModel : IBaseViewModel
    {
        void CheckShippingAddresses();
        bool UseAddressLine1AsAddressName { get; set; }
        bool HideCustomerNameOnShipTo { get; set; }
        bool RequiredShippingZone { get; set; }
        bool ShareContactCardsBetweenCustomers { get; set; }
        long? Id { get; set; }
    }
}
