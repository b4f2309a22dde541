/*
 * Describes one order line offered for return: the selling item, the ordered and shipped
 * quantities, the rate, several return-related quantities, per-line fees and descriptions. It has
 * no logic, and every quantity and amount is a settable decimal.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums.SaleOrder;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.Return;


public class SaleOrderItemReturnModel : BaseDto, ITargetOrderDescription
{
    public SellingItemModel Item { get; set; }
    public decimal Ordered { get; set; }
    public decimal? UnitsPerCase { get; set; }
    public decimal? NumOfCases { get; set; }
    public decimal ShippedQty { get; set; }
    public decimal Rate { get; set; }
    /// <summary>
    /// ReturnQty, ReturnedQty and VoidQty are nullable, so an unset value can be told apart from an
    /// explicit zero. ShippedQty and ReturnableQty are not nullable and default to 0.
    /// </summary>
    public decimal? ReturnQty { get; set; }
    public decimal? ReturnedQty { get; set; }
    public decimal? VoidQty { get; set; }
    public decimal? Amount { get; set; }
    public SaleOrderItemStatus Status { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public decimal NumberOfItems { get; set; }
    public decimal ReturnableQty { get; set; }
    public long? UomId { get; set; }
    public long? ItemDisplayedUomId { get; set; }
    public decimal? ServiceFee { get; set; }
    public decimal? ShippingFee { get; set; }
    public decimal? DeliveryFee { get; set; }
}
