/*
 * Gathers what a send-to-pick screen needs for one shipment: the ship orders and sale orders
 * involved, their items and packages, the destination address and recipient, the warehouse it
 * ships from, totals and dimensions, customer, carrier, preselected service and ship date. UPS and
 * FedEx payment accounts are kept in separate fields.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.ServiceType;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceShippingScheduleSendToPickItemDto
{
    /// <summary>
    /// A shipment may span several ship orders and sale orders, so both are lists.
    /// </summary>
    public IList<NameDto> ShipOrders { get; set; }

    public IList<NameDto> SaleOrders { get; set; }

    public IList<ECommerceShipOrderItemDto> ShipOrderItems { get; set; }

    public IList<ECommerceSendToPickPackageDto> Packages { get; set; }

    public decimal? Qty { get; set; }

    public decimal Rate { get; set; }

    public OrderAddressDto Address { get; set; }

    public string ToFullName { get; set; }

    public WarehouseDto FromAddress { get; set; }

    public decimal? Weight { get; set; }

    public decimal? TotalOrderWeight { get; set; }

    public decimal? Width { get; set; }

    public decimal? Height { get; set; }

    public decimal? Length { get; set; }

    public NameDto Customer { get; set; }

    public CarrierDto Carrier { get; set; }

    public ECommerceServiceTypeDto PreselectedService { get; set; }

    public int ServiceTypeOption { get; set; }

    public DateTime? ShipDate { get; set; }

    public string UPSPaymentAccount { get; set; }

    public string FedexPaymentAccount { get; set; }

    /// <summary>
    /// Fully qualified, because no using directive for that namespace is present.
    /// </summary>
    public OMS.Shared.Common.Enums.BusinessObjectType BusinessObjectType { get; set; }
}
