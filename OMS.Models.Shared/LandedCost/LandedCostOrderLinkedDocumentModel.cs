/*
 * Row linking a landed cost order, and optionally one of its items, to the order and item the cost
 * was linked to, with that item's description, unit abbreviation, quantity, creation info, vendor
 * name and the landed cost amount.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LandedCost;

public class LandedCostOrderLinkedDocumentModel : IdModel
{
    public long OrderId { get; set; }
    public BusinessObjectType OrderType { get; set; }
    public string OrderNumber { get; set; }
    public long? OrderItemId { get; set; }
    public BusinessObjectType OrderItemType { get; set; }
    public string OrderItemName { get; set; }
    public string OrderItemIDescription { get; set; }
    public long? LinkedToOrderId { get; set; }
    public string LinkedToOrderNumber { get; set; }
    public BusinessObjectType LinkedToOrderType { get; set; }
    public string LinkedToOrderVendorName { get; set; }
    public long? LinkedToOrderItemId { get; set; }
    public string LinkedToOrderItemName { get; set; }
    public BusinessObjectType LinkedToOrderItemType { get; set; }
    public string LinkedToOrderItemDescription { get; set; }
    public string LinkedToOrderItemUnitOfMeasureAbbreviation { get; set; }
    public decimal LinkedToOrderItemQty { get; set; }
    public DateTime? LinkedToOrderItemCreateDate { get; set; }
    public string LinkedToOrderItemCreatedBy { get; set; }
    public decimal LandedCostAmount { get; set; }
}
