/*
 * One row of the item sales history list. It is either a transaction detail row or, when
 * LastItemInGroup is set, the per-item summary row that carries only the item id, totals and
 * attention flags.
 */
using System;
using OMS.Domain.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.ViewModels.Item.DetailedPanels.List;

public class InvoiceItemListHistoryModel : SimpleNotifyModel, IBaseListGroupItemModel
{
    public long? Id { get; set; }
    public string Name { get; set; }
    public BusinessObjectType BusinessObjectType { get; set; }
    public string CustomerName { get; set; }
    public DateTime Date { get; set; }
    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public string ItemDescription { get; set; }
    public decimal Qty { get; set; }
    public decimal Rate { get; set; }
    public decimal RatePerEach { get; set; }
    public decimal Amount { get; set; }
    /// <summary>
    /// Null when no unit of measure is set.
    /// </summary>
    public string UomAbbreviation => UnitOfMeasure?.Abbreviation;
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public bool FirstItemInGroup { get; set; }
    public bool LastItemInGroup { get; set; }
    public decimal CreditTotal { get; set; }
    public decimal InvoiceTotal { get; set; }
    public decimal? CurrentOrderRate { get; set; }
    public decimal CurrentOrderRatePerEach { get; set; }
    /// <summary>
    /// Net total per item; for example, an InvoiceTotal of 500 and a CreditTotal of 120 give 380.
    /// </summary>
    public decimal Total => InvoiceTotal - CreditTotal;
    public bool RateAttention { get; set; }
    public bool QtyAttention { get; set; }

    /// <summary>
    /// Only detail rows from an InvoicePurchase that have an id qualify; summary rows never do.
    /// </summary>
    public bool CanReturn => BusinessObjectType == BusinessObjectType.InvoicePurchase && !LastItemInGroup &&
                             Id.HasValue;

    /// <summary>
    /// Null whenever CanReturn is false.
    /// </summary>
    public long? InvoiceId => CanReturn ? Id : null;
    public long? InvoiceItemId { get; set; }
}
