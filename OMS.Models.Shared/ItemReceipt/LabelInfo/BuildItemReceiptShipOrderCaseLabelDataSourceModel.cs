/*
 * Input for building case label data: orders to print, per-item quantities and an optional label
 * size.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Models.Shared.ItemReceipt.LabelInfo;

public class BuildItemReceiptShipOrderCaseLabelDataSourceModel
{
    public IList<ItemReceiptShipOrderCaseLabelPrintInfo> OrderItems { get; set; }
    /// <summary>
    /// This is a list of pairs, not a dictionary, so a null or repeated item id is allowed.
    /// </summary>
    public IList<KeyValuePair<long?, decimal?>> ItemsQty { get; set; }
    public CaseLabelSize? LabelSize { get; set; }
}
