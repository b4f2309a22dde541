/*
 * Carries two results together: the selected customer shipping address and an order address;
 * either may be null.
 */
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.OrderAddress
{
    public class OrderAddressDialogResultModel
    {
        public CustomerAddressDto SelectedShippingAddress { get; set; }

        public OrderAddressDto OrderAddress { get; set; }
    }
}
