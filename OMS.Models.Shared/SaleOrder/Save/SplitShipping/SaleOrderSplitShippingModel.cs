/*
 * Gathers the settings for a split shipment: requested and scheduled dates, sale order and
 * allocation warehouses, carrier, instructions, action type, phone contact, customer, and a
 * check-other-stores flag. Each id sits beside its matching object as an independent property, and
 * nothing here keeps the pair in step.
 */
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.SaleOrder;
using System;

namespace OMS.Models.Shared.SaleOrder.Save.SplitShipping;

public class SaleOrderSplitShippingModel
{
    public DateTime? ShipOrderRequestedDate { get; set; }
    public DateTime? ShipOrderScheduledDate { get; set; }
    public long? SaleOrderWarehouseId { get; set; }
    public WarehouseDto SaleOrderWarehouse { get; set; }
    public long? AllocationWarehouseId { get; set; }
    public WarehouseDto AllocationWarehouse { get; set; }
    public long? CarrierId { get; set; }
    public CarrierDto Carrier { get; set; }
    public string ShippingInstructions { get; set; }
    public SplitShippingSaleActionType? SplitShippingSaleActionType { get; set; }
    public long? PhoneContactCardId { get; set; }
    public CustomerContactCardShortDto PhoneContactCard { get; set; }
    public long? CustomerId { get; set; }
    public bool CheckOtherStores { get; set; }
}
