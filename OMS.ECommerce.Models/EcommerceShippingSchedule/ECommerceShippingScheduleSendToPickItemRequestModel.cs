/*
 * Carries one send-to-pick request: the ship order items chosen by id, the packages built for
 * them, addresses, the selected carrier, service and service option, the rate, signature and COD
 * flags, and one payment account.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.ServiceType;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceShippingScheduleSendToPickItemRequestModel
{
    public IList<long> ShipOrderItemIds { get; set; }

    public WarehouseDto FromAddress { get; set; }

    public string ToFullName { get; set; }

    /// <summary>
    /// Not nullable here, unlike ShipDate in the display model, so it defaults to DateTime.MinValue
    /// when omitted.
    /// </summary>
    public DateTime ShipDate { get; set; }

    public IList<ECommerceSendToPickPackageDto> Packages { get; set; }

    public decimal Rate { get; set; }

    public bool ConfirmationSignature { get; set; }

    public bool CODRequired { get; set; }

    public OrderAddressDto Address { get; set; }

    public ECommerceServiceTypeDto ServiceType { get; set; }

    public NameDto ServiceTypeOption { get; set; }

    public CarrierDto Carrier { get; set; }

    /// <summary>
    /// A single account field, where the display model has separate UPS and FedEx accounts.
    /// </summary>
    public string PaymentAccount { get; set; }
}
