/*
 * Returned from the point-of-sale address edit: the shipping and billing order addresses, the
 * chosen customer shipping address, and the ship date.
 */
using System;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Models.Address;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

public class EditPosCustomerAddressesResult
{
    public OrderAddressDto ShippingAddress { get; set; }

    public CustomerAddressDto SelectedShippingAddress { get; set; }

    public OrderAddressDto BillingAddress { get; set; }

    public DateTime? ShipDate { get; set; }
}
