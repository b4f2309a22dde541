/*
 * Holds one purchase order item row. Tags is a single string and TagList is a list; nothing here
 * derives one from the other.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Constants;

namespace OMS.Models.Shared.ExcelModels;

public class PurchaseOrderItemInfo
{
    public string ItemName { get; set; }
    public string Description { get; set; }
    public decimal? Qty { get; set; }
    public decimal? Cost { get; set; }
    public string Tags { get; set; }

    public IList<string> TagList { get; set; }
}
