namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

/// <summary>
/// Structured order address (ShippingAddressModel, BillingAddressModel of the channel orders).
/// Its callers only carry it and read no member of it.
/// </summary>
public class EcpOrderAddressDto
{
}
