/*
 * Carries the billing and shipping addresses, ship date, pickup and open-order flags, and the
 * shipping address validation rules for the point-of-sale address editing step.
 */
using System;
using OMS.Domain.Models.Address;
using OMS.Models.Shared.Settings;
namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

public class EditPosCustomerAddressesModel
{
    public OrderAddressEditModel BillingAddress { get; set; }

    public OrderAddressEditModel ShippingAddress { get; set; }

    public DateTime? ShipDate { get; set; }

    public bool IsPickupOrder { get; set; }

    public bool IsOpenSaleOrder { get; set; }

    public AddressValidationSettingsRuleDto ShippingAddressValidationSettingsRules { get; set; }
}
