/*
 * One printable row per order tied to an item receipt. It holds the sale and purchase order names,
 * date, address, receipt count, print flag, received quantity and note. It also holds lists of
 * item ids and descriptions.
 */
using OMS.Models.Shared.Base;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.ItemReceipt.LabelInfo;

public class ItemReceiptRelatedOrdersPrintInfo
{
    public NameDto SaleOrder { get; set; }
    public NameDto PurchaseOrder { get; set; }
    public DateTime? Date { get; set; }
    public string Address { get; set; }
    public int? ReceiptCount { get; set; }
    public bool PrintReceipt { get; set; }
    public decimal? ReceivedQty { get; set; }
    public string Note { get; set; }
    public List<long?> ItemIds { get; set; }
    public List<string> Descriptions { get; set; }
}
