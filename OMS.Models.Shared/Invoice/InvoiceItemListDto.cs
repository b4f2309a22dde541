/*
 * Flat row for invoice line listings, holding invoice, customer, quantity, cost, amount and item
 * fields, plus NameDto links built from them. Map turns the flat id and number pairs into those
 * links, so it must run after the flat fields are filled.
 */
using System;
using Newtonsoft.Json;
using OMS.UnitOfMeasure.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;

namespace OMS.Models.Shared.Invoice;

public class InvoiceItemListDto : BaseDto, IUnitOfMeasured
{
    public long? InvoiceId { get; set; }
    public string InvoiceNumber { get; set; }
    public NameDto Invoice { get; set; }
    public DateTime InvoiceDate { get; set; }
    public string CustomerPO { get; set; }
    public InvoiceType InvoiceStatus { get; set; }
    public string WarehouseName { get; set; }
    public long CustomerId { get; set; }
    public string CustomerName { get; set; }
    public decimal Qty { get; set; }
    public decimal ItemCost { get; set; }
    public decimal? DiscountRate { get; set; }
    public decimal ItemAmount { get; set; }
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    [JsonIgnore]
    public long? CartonCBMRuleId { get; set; }
    public CartonCBMRuleDto CartonCBMRule { get; set; }
    public decimal? CasePack { get; set; }
    public decimal? QtyCasePack { get; set; }
    public int? Index { get; set; }
    public long? ItemId { get; set; }
    public string? ItemName { get; set; }
    public string? ItemDescription { get; set; }
    public decimal? LandedCostAmount { get; set; }

    public long? SaleOrderId { get; set; }
    public string? SaleOrderNumber { get; set; }
    public NameDto? SaleOrder { get; set; }

    /// <summary>
    /// Each link is built only when its id has a value; otherwise the existing Invoice or SaleOrder
    /// is left as it was, not reset. With InvoiceId 42 and InvoiceNumber INV-7, Invoice becomes a
    /// NameDto with Id 42, Name INV-7 and type Invoice. Each call replaces the link with a new
    /// instance.
    /// </summary>
    public void Map()
    {
        if (InvoiceId.HasValue)
        {
            Invoice = new NameDto {Id = InvoiceId, Name = InvoiceNumber, BusinessObjectType = BusinessObjectType.Invoice};
        }
        
        if (SaleOrderId.HasValue)
        {
            SaleOrder = new NameDto { Id = SaleOrderId, Name = SaleOrderNumber, BusinessObjectType = BusinessObjectType.SaleOrder};
        }
    }

    /// <summary>
    /// String concatenation treats null as empty, so a null InvoiceNumber with ItemName Bolt gives
    /// " Bolt".
    /// </summary>
    public override string ToString()
    {
        return InvoiceNumber + " " + ItemName;
    }
}
