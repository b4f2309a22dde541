/*
 * Carries an order address with carrier type, customer name and an optional warehouse id for
 * address validation.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceLtlValidateAddressModel
{
    public OrderAddressDto Address { get; set; }

    public CarrierType CarrierType { get; set; }

    public string CustomerName { get; set; }

    public long? WarehouseId { get; set; }
}
