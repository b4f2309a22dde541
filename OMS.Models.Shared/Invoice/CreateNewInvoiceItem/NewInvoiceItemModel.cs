/*
 * Holds one new invoice line: a selling item, description, optional quantity and rate, and tags
 * text.
 */
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Models.Shared.Invoice.CreateNewInvoiceItem
{
    public class NewInvoiceItemModel
    {
        public SellingItemModel Item { get; set; }
        public string Description { get; set; }
        public decimal? Qty { get; set; }
        public decimal? Rate { get; set; }
        public string Tags { get; set; }
    }
}
