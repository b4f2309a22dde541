namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

/// <summary>
/// Structured order address (ShippingAddressModel, BillingAddressModel of the channel orders).
/// Written from its callers, which only carry it and read no member of it.
/// </summary>
public class EcpOrderAddressDto
{
}
