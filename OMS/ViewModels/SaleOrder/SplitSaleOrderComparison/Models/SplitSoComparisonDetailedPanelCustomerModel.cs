/*
 * Holds one customer's data in the split comparison detailed panel: PO number, ship date, payment
 * term, shipping zone, method and address, two nullable totals, and that customer's item rows.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.PaymentTerm;

namespace OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Models;

public class SplitSoComparisonDetailedPanelCustomerModel
{
    public string CustomerName { get; set; }
    public string CustomerPoNumber { get; set; }
    public long? CustomerId { get; set; }
    public CompanySize? CustomerCompanySize { get; set; }
    public DateTime? ShipDate { get; set; }
    public PaymentTermDto PaymentTermDto { get; set; }
    /// <summary>
    /// Both totals are plain stored values; nothing in this class computes them from Items.
    /// </summary>
    public decimal? CustomerTotal { get; set; }
    public decimal? MyTotal { get; set; }
    public CustomerShortDto Customer { get; set; }
    public NameDto ShippingZone { get; set; }
    public NameDto ShippingMethod { get; set; }
    public CustomerAddressDto ShippingAddress { get; set; }
    /// <summary>
    /// Null until assigned, since no initializer creates the list, so callers should check it
    /// before enumerating.
    /// </summary>
    public IList<SplitSoComparisonCustomerItemDetailedPanelModel> Items { get; set; }
}
