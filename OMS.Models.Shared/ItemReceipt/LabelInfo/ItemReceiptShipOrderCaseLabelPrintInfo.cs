/*
 * One case label print row: ship and sale order, label count, and whether to print it.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ItemReceipt.LabelInfo
{
    public class ItemReceiptShipOrderCaseLabelPrintInfo
    {
        public NameDto ShipOrder { get; set; }
        public NameDto SaleOrder { get; set; }
        public int PrintCount { get; set; }
        public bool PrintLabel { get; set; }
    }
}
